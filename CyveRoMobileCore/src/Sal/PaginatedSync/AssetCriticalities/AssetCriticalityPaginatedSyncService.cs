/*
 * Adapts the generic PaginatedSyncService to asset criticalities. It reads local criticalities
 * with their bodies through IDBService and gives the base class one fixed URL from
 * ITypeToUrlService. Because Paginated and CanSyncDiff are false, the whole list is fetched in one
 * request: no item count is requested, and GetItemUrl ignores its date and range. SaveSyncResult
 * applies saves, criticality deletions and body deletions within a single database transaction,
 * which is rolled back if any step throws.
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

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetCriticalities
{
    public class AssetCriticalityPaginatedSyncService : PaginatedSyncService<BackOfficeAssetCriticality, AssetCriticalitySyncItemResult>
    {

        private readonly IDBService dbService;
        private readonly ITypeToUrlService typeToUrlService;
        protected override bool DisplayProgress { get; set; } = false;

        /// <summary>
        /// Only typeToUrlService and dbService are kept; every other dependency is forwarded to the
        /// base constructor. Note that the messenger comes before dbService here, unlike in the
        /// asset-brand service.
        /// </summary>
        public AssetCriticalityPaginatedSyncService(IDeltaSyncService<BackOfficeAssetCriticality> deltaSyncService,
            IBackOfficeComparisonService<BackOfficeAssetCriticality> backOfficeComparison,
            ISyncWithChildsService<BackOfficeAssetCriticality, AssetCriticalitySyncItemResult> syncService,
            IBackOfficeComFactory backOfficeComFactory,
            IProgressView progressView,
            IMvxLogProvider mvxLogProvider,
            ITypeToUrlService typeToUrlService,
            IMvxMessenger mvxMessenger,
            IDBService dbService,
            IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher)
            : base(deltaSyncService, backOfficeComparison, syncService, backOfficeComFactory, progressView, mvxLogProvider, mvxMainThreadAsyncDispatcher, mvxMessenger)
        {

            this.typeToUrlService = typeToUrlService;
            this.dbService = dbService;
        }

        protected override bool CanSyncDiff => false;

        /// <summary>
        /// The shared NumericHelper page size is still reported, although Paginated is false.
        /// </summary>
        protected override int PageSize => NumericHelper.PaginatedSyncPageSize;

        protected override bool Paginated => false;

        protected override async Task DeleteItems(IList<string> ids)
        {
            await dbService.DeleteAssetCriticalitiesAsync(ids);
        }

        protected override async Task<IDictionary<string, BackOfficeAssetCriticality>> GetItemsWithChilds()
        {
            IList<BackOfficeAssetCriticality> AssetCriticalitys = await dbService.GetAssetCriticalitiesWithChilds();
            // Keys the criticalities by Id. ToDictionary throws on a duplicate Id
            // (ArgumentException) or a null Id (ArgumentNullException), so stored Ids must be
            // unique and non-null.
            return AssetCriticalitys.ToDictionary(x => x.Id);
        }

        /// <summary>
        /// Never called: this list is not paginated, so no item count is asked for.
        /// </summary>
        protected override Uri GetItemCountUrl(DateTime notModifiedAfterDate) => throw new NotSupportedException();

        protected override Uri GetItemUrl(DateTime notModifiedAfterDate, int start, int count)
        {
            // Returns the same full URL for every call; notModifiedAfterDate, start and count have
            // no effect.
            var wendpoint = typeToUrlService.GetFullUrl<BackOfficeAssetCriticality>();
            return wendpoint;
        }

        protected override async Task<BackOfficeAssetCriticality> GetItemWithChilds(string id)
        {
            BackOfficeAssetCriticality item = await dbService.GetAssetCriticalityWithChilds(id);
            return item;
        }

        protected override async Task SaveSyncResult(AssetCriticalitySyncItemResult syncItemResult)
        {
            // A null result returns at once, before any transaction begins.
            if (syncItemResult == null)
                return;

            // Opening the transaction first keeps all three kinds of write atomic: they commit
            // together or are rolled back together.
            dbService.StartTransaction();

            try
            {
                // Each block runs only when its list is non-null and non-empty. Saves happen
                // before criticality deletions, and body deletions come last.
                if (syncItemResult.ToSave?.Count > 0)
                {
                    MvxLog.Trace("Will save {0} BackOfficeAssetCriticality", syncItemResult.ToSave.Count);
                    await dbService.SaveAssetCriticalitiesAsync(syncItemResult.ToSave);
                }

                if (syncItemResult.ToDelete?.Count > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficceAssetCriticality", syncItemResult.ToDelete.Count);
                    await dbService.DeleteAssetCriticalitiesAsync(syncItemResult.ToDelete);
                }
                if (syncItemResult.ToDeleteBodies?.Count > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficeAssetCriticalityBody", syncItemResult.ToDeleteBodies.Count);
                    await dbService.DeleteItemsAsync(syncItemResult.ToDeleteBodies);
                }
                // If any awaited call above throws, the transaction is rolled back.
                dbService.Commit();
            }
            catch
            {
                // After rolling back, the bare throw rethrows the same exception with its original
                // stack trace.
                dbService.RollBack();
                throw;
            }
        }
    }
}
