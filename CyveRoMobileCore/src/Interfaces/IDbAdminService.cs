using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Models;
using SQLite;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Administration access to the SQLite base, on top of IDBService. It adds table drops and raw
    /// SQL queries whose parameters are passed in args rather than built into the query text.
    /// </summary>
    public interface IDbAdminService : IDBService
    {
        /// <summary>
        /// Drop all tables
        /// </summary>
        void DropAllTables();

        /// <summary>
        /// Drop all tables async
        /// </summary>
        /// <returns></returns>
        Task DropAllTablesAsync();

        /// <summary>
        /// Exécuter une requête sans retour
        /// </summary>
        /// <param name="query">La requête à exécuter</param>
        /// <param name="args">Les arguments</param>
        void ExecuteNonQuery(string query, params object[] args);

        /// <summary>
        /// Exécuter une requête sans retour
        /// </summary>
        /// <param name="query">La requête à exécuter</param>
        /// <param name="args">Les arguments</param>
        Task ExecuteNonQueryAsync(string query, params object[] args);

        /// <summary>
        /// Exécuter une requête qui retourne des types T.
        /// </summary>
        /// <typeparam name="T">Le type d'objet à retourner</typeparam>
        /// <param name="query">La requête à exécuter</param>
        /// <param name="args">Les arguments</param>
        /// <returns>Une liste dont les objets sont du type T</returns>
        Task<List<T>> QueryAsync<T>(string query, params object[] args) where T : new();
    }
}
