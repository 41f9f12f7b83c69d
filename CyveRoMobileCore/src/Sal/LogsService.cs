using System.Collections.Generic;
using System.Threading.Tasks;
using DMA.Common.Errors;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// The app's log, kept in the GMLog table of the local database and shown by the logs
    /// screen: the message for the user, a technical sub-message and additional information.
    /// </summary>
    public class LogsService : ILogsService
    {
        private readonly IDBService dbService;
        private readonly IMvxLog mvxLog;

        public LogsService(IDBService dbService, IMvxLogProvider mvxLogProvider)
        {
            this.dbService = dbService;
            mvxLog = mvxLogProvider.GetLogFor(GetType().Name);
        }

        public async Task AddLogAsync(string message)
        {
            await AddLogAsync(message, string.Empty, string.Empty);
        }

        public async Task AddLogAsync(string message, string subMessage)
        {
            await AddLogAsync(message, subMessage, string.Empty);
        }

        /// <summary>
        /// The entry is dated now, in UTC.
        /// </summary>
        public async Task AddLogAsync(string message, string subMessage, string additionalInfo)
        {
            await dbService.SaveItemAsync(new GMLog(message, subMessage, additionalInfo));
        }

        /// <summary>
        /// The error's message is the user message, its type and subtype the technical one, and
        /// its stack trace the additional information. A null error adds nothing.
        /// </summary>
        public async Task AddLogAsync(IGmError gmError)
        {
            if (gmError == null)
                return;

            await AddLogAsync(gmError.Message, gmError.ErrorType + " " + gmError.ErrorSubtype, gmError.StackTrace);
        }

        /// <summary>
        /// Goes to the debug trace only; nothing is stored.
        /// </summary>
        public void LogDebug(string message)
        {
            mvxLog.Debug(message);
        }

        public async Task DeleteAllLogsAsync()
        {
            await dbService.DeleteAllAsync<GMLog>();
        }

        public async Task DeleteLogsAsync(List<GMLog> logs)
        {
            await dbService.DeleteItemsAsync(logs);
        }

        public async Task<List<GMLog>> GetLogsAsync()
        {
            return await dbService.GetItemsAsync<GMLog>();
        }
    }
}
