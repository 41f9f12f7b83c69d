/*
 * Adapts working request types to the generic paginated sync. Count and page URLs come from
 * typeToUrlService, and local items with their bodies come from dbService, keyed by Id. A sync
 * result is written back inside one database transaction. Whether diff sync is allowed is read
 * from the back-office parameters on each access. Progress display starts switched off, and pages
 * use the shared paginated page size.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.WorkingRequestTypes
{
    public class WorkingRequestTypePaginatedSyncService : PaginatedSyncService<BackOfficeWorkingRequestType, WorkingRequestTypeSyncItemResult>
    {
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly IDBService dbService;
        private readonly ITypeToUrlService typeToUrlService;

        /// <summary>
        /// Shared sync dependencies go to the base class; only the URL, database and parameter
        /// services are kept here.
        /// </summary>
        public WorkingRequestTypePaginatedSyncService(IDeltaSyncService<BackOfficeWorkingRequestType> deltaSyncService, IBackOfficeComparisonService<BackOfficeWorkingRequestType> backOfficeComparison, ISyncWithChildsService<BackOfficeWorkingRequestType, WorkingRequestTypeSyncItemResult> syncService, IBackOfficeComFactory backOfficeComFactory, IProgressView progressView, IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService, IDBService dbService, IBackOfficeParametersService backOfficeParametersService, IMvxMessenger mvxMessenger, IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher) : base(deltaSyncService, backOfficeComparison, syncService, backOfficeComFactory, progressView, mvxLogProvider, mvxMainThreadAsyncDispatcher, mvxMessenger)
        {
            this.typeToUrlService = typeToUrlService;
            this.dbService = dbService;
            this.backOfficeParametersService = backOfficeParametersService;
        }

        /// <summary>
        /// Expression-bodied, so the parameters service is queried again every time the property is
        /// read.
        /// </summary>
        protected override bool CanSyncDiff => backOfficeParametersService.GetWorkingRequestTypeParameters().HasSyncDiff;
        protected override bool DisplayProgress { get; set; } = false;
        protected override int PageSize => NumericHelper.PaginatedSyncPageSize;

        protected override bool Paginated => true;
        protected override async Task DeleteItems(IList<string> ids) => await dbService.DeleteWorkingRequestTypesAsync(ids);

        /// <summary>
        /// The count URL is the same whatever notModifiedAfterDate is passed.
        /// </summary>
        protected override Uri GetItemCountUrl(DateTime notModifiedAfterDate)
        {
            var url = typeToUrlService.WSWorkingRequestTypeCount();
            return url;
        }

        protected override async Task<IDictionary<string, BackOfficeWorkingRequestType>> GetItemsWithChilds()
        {
            var WorkingRequestTypes = await dbService.GetWorkingRequestTypesWithChilds();
            // ToDictionary throws if two local items share an Id or an Id is null.
            return WorkingRequestTypes.ToDictionary(x => x.Id);
        }

        /// <summary>
        /// start and count are passed straight into the page URL, and the date is not used.
        /// </summary>
        protected override Uri GetItemUrl(DateTime notModifiedAfterDate, int start, int count)
        {
            var url = typeToUrlService.WSWorkingRequestType(start, count);
            return url;
        }

        protected override async Task<BackOfficeWorkingRequestType> GetItemWithChilds(string id)
        {
            var item = await dbService.GetWorkingRequestTypeWithChilds(id);
            return item;
        }

        /// <summary>
        /// Saves run before deletes, then orphaned bodies are removed, all between StartTransaction
        /// and Commit. If any await throws, the transaction is rolled back.
        /// </summary>
        protected override async Task SaveSyncResult(WorkingRequestTypeSyncItemResult syncItemResult)
        {
            // A null result returns before any transaction is opened, so there is nothing to roll
            // back.
            if (syncItemResult == null)
                return;

            // The transaction is opened before the try, so the catch only ever rolls back a
            // transaction that was actually opened.
            dbService.StartTransaction();

            try
            {
                // When ToSave is null, ?.Count() yields null and null > 0 is false, so the step is
                // skipped rather than throwing.
                if (syncItemResult.ToSave?.Count() > 0)
                {
                    MvxLog.Trace("Will save {0} BackOfficeWorkingRequestType", syncItemResult.ToSave.Count);
                    await dbService.SaveWorkingRequestTypesAsync(syncItemResult.ToSave);
                }
                if (syncItemResult.ToDelete?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficceWorkingRequestType", syncItemResult.ToDelete.Count);
                    await dbService.DeleteWorkingRequestTypesAsync(syncItemResult.ToDelete);
                }
                // These are the orphaned bodies that WorkingRequestTypeSyncService queued while
                // merging.
                if (syncItemResult.ToDeleteBodies?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficeWorkingRequestTypeBody", syncItemResult.ToDeleteBodies.Count);
                    await dbService.DeleteItemsAsync(syncItemResult.ToDeleteBodies);
                }
                // Commit sits inside the try, so a failing commit also leads to a rollback.
                dbService.Commit();
            }
            catch
            {
                dbService.RollBack();
                // A bare throw rethrows the original exception with its stack trace, so the caller
                // still sees the failure after the rollback.
                throw;
            }
        }
    }
}
