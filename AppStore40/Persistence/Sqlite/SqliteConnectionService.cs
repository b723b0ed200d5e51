/*
 * Opens one SQLite async connection on the first InitAsync and creates the LocalStorageTable table
 * if needed. The connection is static, so every instance shares it and the first path used wins.
 * GetConnection returns null until InitAsync has completed.
 */
using AppStore_40.Persistence.Model;
using SQLite;

namespace AppStore_40.Persistence.Sqlite
{
    public class SqliteConnectionService
    {
        string _dbPath;
        public const SQLiteOpenFlags Flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache;
        private static SQLiteAsyncConnection? conn;

        public SqliteConnectionService(string dbPath)
        {
            _dbPath = dbPath;
        }

        public async Task InitAsync()
        {
            if (conn != null)
            {
                return;
            }

            conn = new SQLiteAsyncConnection(_dbPath, Flags);
            await conn.CreateTableAsync<LocalStorageTable>();
        }

        public SQLiteAsyncConnection GetConnection()
        {
            return conn;
        }

    }
}
