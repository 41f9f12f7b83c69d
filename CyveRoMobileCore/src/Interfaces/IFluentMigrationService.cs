using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Interface from FluentMigrationService
    /// </summary>
    public interface IFluentMigrationService
    {
        /// <summary>
        /// Clear all tables
        /// </summary>
        /// <returns></returns>
        Task ClearAllTables();

        /// <summary>
        /// Create initial database
        /// </summary>
        /// <returns></returns>
        Task CreateInitial();

        /// <summary>
        /// Update database
        /// </summary>
        /// <returns></returns>
        Task DoMigrations();

        /// <summary>
        /// Simulate initialisation
        /// </summary>
        /// <returns></returns>
        Task SimulateInitial();
    }
}
