/*
 * Contract for a log store: four AddLogAsync overloads add entries, one of them from an IGmError,
 * GetLogsAsync returns them as GMLog items, and they can be deleted by list or all at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DMA.Common.Errors;
using CyveRo.Mobile.Core.Models;
namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ILogsService
    {
        Task AddLogAsync(string message);
        Task AddLogAsync(string message, string subMessage);
        Task AddLogAsync(string message, string subMessage, string additionalInfo);
        Task AddLogAsync(IGmError gmError);
        /// <summary>
        /// LogDebug is the only member that is synchronous and returns nothing to await.
        /// </summary>
        void LogDebug(string message);
        Task DeleteAllLogsAsync();
        Task DeleteLogsAsync(List<GMLog> logs);
        Task<List<GMLog>> GetLogsAsync();
    }
}
