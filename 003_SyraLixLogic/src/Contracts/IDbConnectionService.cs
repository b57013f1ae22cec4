/*
 * Supplies the locking SQLite.Net connection that shared data-access code works through.
 */
using SQLite.Net;

namespace SyraLix.Logic.Contracts
{
    public interface IDbConnectionService
    {
        SQLiteConnectionWithLock GetConnection();
    }
}
