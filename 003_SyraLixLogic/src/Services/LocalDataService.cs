/*
 * Keeps favourite products in a local SQLite table through an async connection built on a
 * connection that the service locator supplies. Initialize creates the table, and the other calls
 * need that table to exist. AddFavorite first deletes every row with the same product id and then
 * inserts, so a product id added only through this path appears once. GetFavorite returns the
 * first match or null, and GetFavorites returns every row.
 */
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Models;
using CommonServiceLocator;
using SQLite.Net;
using SQLite.Net.Async;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace SyraLix.Logic.Services
{
    public class LocalDataService : ILocalDataService
    {
        IDbConnectionService dbConnectionService;
        SQLiteAsyncConnection database;

        public LocalDataService()
        {
            dbConnectionService = ServiceLocator.Current.GetInstance<IDbConnectionService>();

            // The connection is handed over as a factory delegate, so the async wrapper asks the
            // service for it rather than taking an open connection here.
            database = new SQLiteAsyncConnection(() => dbConnectionService.GetConnection());
        }

        public async Task<FavoriteProduct> AddFavorite(FavoriteProduct product)
        {
            // Remove previous product if exists.
            await RemoveFavorite(product.ProductId);

            // Insert the new product.
            await database.InsertAsync(product);

            // Return object with id updated.
            return product;
        }

        public async Task RemoveFavorite(string productId)
        {
            var products = await database.Table<FavoriteProduct>().Where(p => p.ProductId == productId).ToListAsync();

            // Each matching row is deleted by its own call, so duplicate rows for one product id
            // are all removed; no match means nothing is deleted.
            foreach (var item in products)
            {
                await database.DeleteAsync(item);
            }
        }

        public async Task<List<FavoriteProduct>> GetFavorites()
        {
            return await database.Table<FavoriteProduct>().ToListAsync();
        }

        #region Iniitalization Methods

        public async Task Initialize()
        {
            try
            {
                // Builds the table from the FavoriteProduct mapping, and a table that already
                // exists keeps its rows.
                await database.CreateTableAsync<FavoriteProduct>();
            }
            catch
            {
                // The exception is not rethrown, so callers see Initialize finish either way.
                System.Diagnostics.Debugger.Break();
            }
        }

        public async Task<FavoriteProduct> GetFavorite(string productId)
        {
            // Returns null when no row has this product id.
            return await database.Table<FavoriteProduct>().Where(p => p.ProductId == productId).FirstOrDefaultAsync();
        }

        #endregion
    }
}
