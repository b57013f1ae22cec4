// Stand-in for the old SQLite.Net-PCL API (SQLite.Net, SQLite.Net.Async, SQLite.Net.Attributes,
// SQLite.Net.Interop): thin classes that hand on to sqlite-net-pcl (namespace SQLite).
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using SQLite.Net.Interop;

namespace SQLite.Net.Interop
{
    /// <summary>The platform a connection runs on; sqlite-net-pcl brings its own engine.</summary>
    public interface ISQLitePlatform
    {
    }
}

namespace SQLite.Net.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }
}

namespace SQLite.Net
{
    public class SQLiteConnectionString
    {
        public SQLiteConnectionString(string databasePath, bool storeDateTimeAsTicks)
        {
            DatabasePath = databasePath;
            StoreDateTimeAsTicks = storeDateTimeAsTicks;
        }

        public string DatabasePath { get; }

        public bool StoreDateTimeAsTicks { get; }
    }

    public class SQLiteConnectionWithLock : SQLite.SQLiteConnection
    {
        /// <summary>
        /// The platform argument is ignored here; SQLite.Net-PCL runs the connection on that
        /// platform's engine, while sqlite-net-pcl brings its own.
        /// </summary>
        public SQLiteConnectionWithLock(ISQLitePlatform platform, SQLiteConnectionString connectionString)
            : base(connectionString.DatabasePath, connectionString.StoreDateTimeAsTicks)
        {
        }

        internal object Lock { get; } = new object();

        /// <summary>
        /// Maps a type as the old attributes say: the property marked [PrimaryKey] (with
        /// [AutoIncrement]) becomes the table's key.
        /// </summary>
        internal SQLite.TableMapping Map(Type type)
        {
            var flags = SQLite.CreateFlags.None;
            foreach (var property in type.GetRuntimeProperties())
            {
                // Only a [PrimaryKey] property named Id becomes the key, through sqlite-net-pcl's
                // implicit-key flags; SQLite.Net-PCL honours the attribute on a property of any
                // name.
                if (property.GetCustomAttribute<Attributes.PrimaryKeyAttribute>() != null && property.Name == "Id")
                {
                    flags |= SQLite.CreateFlags.ImplicitPK;
                    if (property.GetCustomAttribute<Attributes.AutoIncrementAttribute>() != null)
                    {
                        flags |= SQLite.CreateFlags.AutoIncPK;
                    }
                }
            }

            return GetMapping(type, flags);
        }
    }
}

namespace SQLite.Net.Async
{
    public class SQLiteAsyncConnection
    {
        private readonly Func<SQLiteConnectionWithLock> connectionFactory;
        private SQLiteConnectionWithLock connection;

        public SQLiteAsyncConnection(Func<SQLiteConnectionWithLock> connectionFactory)
        {
            this.connectionFactory = connectionFactory;
        }

        internal Task<T> Run<T>(Func<SQLiteConnectionWithLock, T> work)
        {
            return Task.Run(() =>
            {
                var db = connection ?? (connection = connectionFactory());
                lock (db.Lock)
                {
                    return work(db);
                }
            });
        }

        public Task<int> CreateTableAsync<T>() where T : new()
        {
            return Run(db =>
            {
                db.Map(typeof(T));
                return (int)db.CreateTable<T>();
            });
        }

        public Task<int> InsertAsync(object item)
        {
            return Run(db => db.Insert(item, "", db.Map(item.GetType()).MappedType));
        }

        public Task<int> DeleteAsync(object item)
        {
            return Run(db =>
            {
                db.Map(item.GetType());
                return db.Delete(item);
            });
        }

        public AsyncTableQuery<T> Table<T>() where T : new()
        {
            return new AsyncTableQuery<T>(this, null);
        }
    }

    public class AsyncTableQuery<T> where T : new()
    {
        private readonly SQLiteAsyncConnection connection;
        private readonly Expression<Func<T, bool>> predicate;

        internal AsyncTableQuery(SQLiteAsyncConnection connection, Expression<Func<T, bool>> predicate)
        {
            this.connection = connection;
            this.predicate = predicate;
        }

        public AsyncTableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            // The new predicate replaces any earlier one, so chained Where calls keep only the
            // last, unlike SQLite.Net-PCL, which joins them with AND.
            return new AsyncTableQuery<T>(connection, predicate);
        }

        private SQLite.TableQuery<T> Query(SQLiteConnectionWithLock db)
        {
            db.Map(typeof(T));
            var query = db.Table<T>();
            return predicate == null ? query : query.Where(predicate);
        }

        public Task<List<T>> ToListAsync()
        {
            return connection.Run(db => Query(db).ToList());
        }

        public Task<T> FirstOrDefaultAsync()
        {
            return connection.Run(db => Query(db).FirstOrDefault());
        }
    }
}
