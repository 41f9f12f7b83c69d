/*
 * Configures the generic paginated sync for work requests. It supplies the page size, the count
 * and page URLs, and the local read, save and delete operations that the base sync loop calls.
 * Local work requests are loaded together with their child files and recipients, keyed by Id, so
 * that they can be compared against back-office pages. Each sync result is written in a fixed
 * order: save, delete work requests, delete file records and their downloaded files, then delete
 * recipients. When the sync ends, a settings flag records that a first work-request sync has
 * completed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.WS;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.WorkRequests
{
    public class WorkRequestPaginatedSyncService : PaginatedSyncService<BackOfficeWorkRequest, WorkRequestSyncItemResult>
    {
        private readonly IDBService dbService;
        private readonly ILoadAndSaveFile loadAndSaveFile;
        private readonly IMainSettings settings;
        private readonly ITypeToUrlService typeToUrlService;
        /// <summary>
        /// Set to false, and ShowNewProgressView is overridden to do nothing, so this sync shows no
        /// progress UI.
        /// </summary>
        protected override bool DisplayProgress { get; set; } = false;

        public WorkRequestPaginatedSyncService(
            IDeltaSyncService<BackOfficeWorkRequest> deltaSyncService,
            IBackOfficeComparisonService<BackOfficeWorkRequest> backOfficeComparison,
            ISyncWithChildsService<BackOfficeWorkRequest, WorkRequestSyncItemResult> syncService,
            IBackOfficeComFactory backOfficeComFactory,
            IProgressView progressView,
            IMvxLogProvider mvxLogProvider,
            ITypeToUrlService typeToUrlService,
            IDBService dbService,
            IMvxMessenger mvxMessenger,
            IMainSettings settings,
            IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatchers,
            ILoadAndSaveFile loadAndSaveFile) : base(deltaSyncService, backOfficeComparison, syncService,
            backOfficeComFactory,
            progressView, mvxLogProvider, mvxMainThreadAsyncDispatchers, mvxMessenger)
        {
            this.typeToUrlService = typeToUrlService;
            this.dbService = dbService;
            this.settings = settings;
            this.loadAndSaveFile = loadAndSaveFile;
        }

        protected override bool CanSyncDiff => true;

        /// <summary>
        /// Sets the count argument the base loop passes to GetItemUrl for each page request.
        /// </summary>
        protected override int PageSize => NumericHelper.PaginatedSyncWorkRequestPageSize;

        protected override bool Paginated => true;

        public override void ShowNewProgressView(string message)
        {
        }

        protected override async Task DeleteItems(System.Collections.Generic.IList<string> ids)
        {
            // Skips the database call for a null or empty id list.
            if (ids != null && ids.Any())
                await dbService.DeleteBackOfficeWorkRequests(ids);
        }

        protected override Uri GetItemCountUrl(DateTime notModifiedAfterDate)
        {
            return typeToUrlService.WSWorkRequestCount(notModifiedAfterDate);
        }

        protected override async Task<System.Collections.Generic.IDictionary<string, BackOfficeWorkRequest>>
            GetItemsWithChilds()
        {
            var workRequests = await dbService.GetBackOfficeWorkRequestsWithChilds();
            // ToDictionary throws if two stored work requests share an Id, so the local rows are
            // expected to have unique Ids.
            return workRequests.ToDictionary(x => x.Id);
        }

        protected override Uri GetItemUrl(DateTime notModifiedAfterDate, int start, int count)
        {
            // The start and count arguments pick out one page. For example, with a page size of
            // 50, the third page would be start 100, count 50, if the base loop counts from zero.
            return typeToUrlService.WSWorkRequest(notModifiedAfterDate, start, count);
        }

        protected override async Task<BackOfficeWorkRequest> GetItemWithChilds(string id)
        {
            return await dbService.GetBackOfficeWorkRequestWithChilds(id);
        }

        protected override void OnSyncEnd()
        {
            base.OnSyncEnd();
            // Runs after the base end-of-sync handling, so the flag is set only once that handling
            // has returned without throwing.
            settings.FirstWorkRequestSyncDone = true;
        }

        protected override async Task SaveSyncResult(WorkRequestSyncItemResult syncItemResult)
        {
            // ToSave is skipped when it is null or empty. The other three lists are guarded the
            // same way by their null-conditional counts.
            if (syncItemResult?.ToSave?.Count > 0)
            {
                MvxLog.Trace("Will save {0} BackOfficeWorkRequest", syncItemResult.ToSave.Count);
                await dbService.SaveBackOfficeWorkRequests(syncItemResult.ToSave);
            }

            if (syncItemResult.ToDelete?.Count() > 0)
            {
                MvxLog.Trace("Will Delete {0} BackOfficeWorkRequest", syncItemResult.ToDelete.Count);
                await dbService.DeleteBackOfficeWorkRequests(syncItemResult.ToDelete);
            }

            if (syncItemResult.ToDeleteFile?.Count() > 0)
            {
                MvxLog.Trace("Will Delete {0} WReqBackOfficeFiles", syncItemResult.ToDeleteFile.Count);
                await dbService.DeleteItemsAsync(syncItemResult.ToDeleteFile);

                // Only files marked as downloaded and having a file name are removed from storage.
                // The others have no local copy to delete, but their database records were still
                // removed just above.
                var listFiles = syncItemResult.ToDeleteFile
                    .Where(x => x.IsDownloaded && !string.IsNullOrEmpty(x.FileName))
                    .Select(x => x.FileName).ToList();
                if (listFiles.Count > 0)
                    await loadAndSaveFile.DeleteFiles(listFiles);
            }

            if (syncItemResult.ToDeleteRecipients?.Count() > 0)
            {
                MvxLog.Trace("Will Delete {0} WRNewWorkRequestRecipient", syncItemResult.ToDeleteRecipients.Count);
                // Recipients removed from work requests are deleted as separate records here.
                await dbService.DeleteItemsAsync(syncItemResult.ToDeleteRecipients);
            }
        }
    }
}
