/*
 * Connects asset states to the generic PaginatedSyncService: it gives the back-office URL, loads
 * local states with their bodies through IDBService and stores each sync result. Paginated and
 * CanSyncDiff are false, and GetItemUrl returns one fixed URL whatever date and range it gets.
 * Local states are keyed by Id. SaveSyncResult writes saves, state deletions and body deletions
 * inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetStates
{
    public class AssetStatePaginatedSyncService : PaginatedSyncService<BackOfficeAssetState, AssetStateSyncItemResult>
    {
        private readonly IDBService dbService;
        private readonly ITypeToUrlService typeToUrlService;

        protected override bool DisplayProgress { get; set; } = false;

        /// <summary>
        /// Only typeToUrlService and dbService are kept here; the rest go to the base constructor,
        /// which expects the dispatcher before the messenger, opposite to this parameter order.
        /// </summary>
        public AssetStatePaginatedSyncService(IDeltaSyncService<BackOfficeAssetState> deltaSyncService, IBackOfficeComparisonService<BackOfficeAssetState> backOfficeComparison, ISyncWithChildsService<BackOfficeAssetState, AssetStateSyncItemResult> syncService, IBackOfficeComFactory backOfficeComFactory, IProgressView progressView, IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService, IDBService dbService, IMvxMessenger mvxMessenger, IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher) : base(deltaSyncService, backOfficeComparison, syncService, backOfficeComFactory, progressView, mvxLogProvider, mvxMainThreadAsyncDispatcher, mvxMessenger)
        {
            this.typeToUrlService = typeToUrlService;
            this.dbService = dbService;
        }

        protected override bool CanSyncDiff
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Taken from NumericHelper.PaginatedSyncPageSize, even though GetItemUrl ignores start and
        /// count.
        /// </summary>
        protected override int PageSize
        {
            get
            {
                return NumericHelper.PaginatedSyncPageSize;
            }
        }

        protected override bool Paginated
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Same database call that SaveSyncResult makes for ToDelete.
        /// </summary>
        protected override async Task DeleteItems(IList<string> ids)
        {
            await dbService.DeleteAssetStatesAsync(ids);
        }

        /// <summary>
        /// Every call throws NotImplementedException; asset states have no item-count URL.
        /// </summary>
        protected override Uri GetItemCountUrl(DateTime notModifiedAfterDate)
        {
            throw new NotImplementedException();
        }

        protected override async Task<IDictionary<string, BackOfficeAssetState>> GetItemsWithChilds()
        {
            var assetStates = await dbService.GetAssetStatesWithChilds();
            // ToDictionary throws when two stored states share an Id or an Id is null.
            return assetStates.ToDictionary(x => x.Id);
        }

        protected override Uri GetItemUrl(DateTime notModifiedAfterDate, int start, int count)
        {
            var url = typeToUrlService.GetFullUrl<BackOfficeAssetState>();
            return url;
        }

        protected override async Task<BackOfficeAssetState> GetItemWithChilds(string id)
        {
            var item = await dbService.GetAssetStateWithChilds(id);
            return item;
        }

        protected override async Task SaveSyncResult(AssetStateSyncItemResult syncItemResult)
        {
            // A null result returns before the transaction starts.
            if (syncItemResult == null)
                return;

            // Saves, deletes and body deletions run inside one transaction so a sync result is
            // applied as a whole. If a call throws, the transaction is rolled back.
            dbService.StartTransaction();

            try
            {
                // Through ?., a null list yields a comparison that is false, so null and empty
                // lists are skipped alike.
                if (syncItemResult.ToSave?.Count() > 0)
                {
                    MvxLog.Trace($"Will save {syncItemResult.ToSave.Count} BackOfficeAssetState");
                    await dbService.SaveAssetStatesAsync(syncItemResult.ToSave);
                }

                if (syncItemResult.ToDelete?.Count() > 0)
                {
                    MvxLog.Trace($"Will Delete {syncItemResult.ToDelete.Count} BackOfficceAssetState");
                    await dbService.DeleteAssetStatesAsync(syncItemResult.ToDelete);
                }

                if (syncItemResult.ToDeleteBodies?.Count() > 0)
                {
                    MvxLog.Trace($"Will Delete {syncItemResult.ToDeleteBodies.Count} BackOfficeAssetStateBody");
                    // Bodies go to DeleteItemsAsync as objects, while whole states are deleted by
                    // Id.
                    await dbService.DeleteItemsAsync(syncItemResult.ToDeleteBodies);
                }

                // Commit is inside the try, so an exception from the commit itself also leads to
                // the rollback.
                dbService.Commit();
            }
            catch
            {
                dbService.RollBack();
                // The bare throw passes the original exception on, with its stack trace, after the
                // rollback.
                throw;
            }
        }
    }
}
