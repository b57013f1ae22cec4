/*
 * Opens the app's SQLite database file, SQLite.db3, in the application data folder and returns a
 * new locking connection for each request. The class is registered as the Xamarin.Forms
 * implementation of IDbConnectionService.
 */
using SQLite.Net;
using SyraLix.Logic.Contracts;
using System;
using Android.OS;
using System.IO;
using Xamarin.Forms;
using SQLite.Net.Platform.XamarinAndroid;

[assembly: Xamarin.Forms.Dependency(typeof(SyraLix.Droid.Services.DbConnectionService))]

namespace SyraLix.Droid.Services
{
    public class DbConnectionService : IDbConnectionService
    {
        public DbConnectionService()
        {
            
        }

        /// <summary>
        /// Every call builds a fresh connection, so repeated calls do not share one connection
        /// object.
        /// </summary>
        public SQLiteConnectionWithLock GetConnection()
        {
            var sqliteFilename = "SQLite.db3";
            string appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            var path = Path.Combine(appDataPath, sqliteFilename);

            var platform = new SQLitePlatformAndroid();
            var connectionString = new SQLiteConnectionString(path, false);
            return new SQLiteConnectionWithLock(platform, connectionString);
        }
    }
}
