using SQLite;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Interface du SqliteFactory
    /// </summary>
    public interface IGMSqliteFactory
    {
        /// <summary>
        /// Opens a SQLite connection on the database file at the given path.
        /// </summary>
        SQLiteConnection Create(string path);
    }
}
