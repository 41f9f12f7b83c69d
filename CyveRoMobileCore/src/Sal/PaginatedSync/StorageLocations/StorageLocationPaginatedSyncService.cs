/*
 * Plugs storage-location storage and URLs into the generic PaginatedSyncService. Paging and diff
 * sync are both enabled, so the overrides supply a count URL and a page URL built from start and
 * count. Stored locations are read from the database keyed by Id and deleted by id. A
 * StorageLocationSyncItemResult is persisted with saves before deletes, inside one transaction.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.StorageLocations
{
    public class StorageLocationPaginatedSyncService : PaginatedSyncService<BackOfficeStorageLocation, StorageLocationSyncItemResult>
    {
        private readonly ITypeToUrlService typeToUrlService;
        private readonly IDBService dbService;
        protected override bool DisplayProgress { get; set; } = false;

        public StorageLocationPaginatedSyncService(IDeltaSyncService<BackOfficeStorageLocation> deltaSyncService,
            IBackOfficeComparisonService<BackOfficeStorageLocation> backOfficeComparison,
            ISyncWithChildsService<BackOfficeStorageLocation, StorageLocationSyncItemResult> syncService,
            IBackOfficeComFactory backOfficeComFactory,
            IProgressView progressView,
            IMvxLogProvider mvxLogProvider,
            ITypeToUrlService typeToUrlService,
            IDBService dbService,
            IMvxMessenger mvxMessenger,
            IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher)
            : base(deltaSyncService, backOfficeComparison, syncService, backOfficeComFactory, progressView, mvxLogProvider, mvxMainThreadAsyncDispatcher, mvxMessenger)
        {
            this.typeToUrlService = typeToUrlService;
            this.dbService = dbService;
        }

        /// <summary>
        /// Both diff sync and paging are on here, which is why GetItemCountUrl and GetItemUrl
        /// return real endpoints instead of throwing or ignoring their paging arguments.
        /// </summary>
        protected override bool CanSyncDiff => true;

        protected override int PageSize => NumericHelper.PaginatedSyncPageSize;

        protected override bool Paginated => true;

        protected override async Task DeleteItems(System.Collections.Generic.IList<string> ids)
        {
            await dbService.DeleteStorageLocationsAsync(ids);
        }

        protected override Uri GetItemCountUrl(DateTime notModifiedAfterDate)
        {
            // The notModifiedAfterDate argument is not used, so the count URL is the same for
            // every date.
            var url = typeToUrlService.WSStorageLocationCount();
            return url;
        }

        protected override async Task<System.Collections.Generic.IDictionary<string, BackOfficeStorageLocation>> GetItemsWithChilds()
        {
            var StorageLocations = await dbService.GetStorageLocationsWithChilds();
            // A duplicate or null Id among stored locations makes ToDictionary throw.
            return StorageLocations.ToDictionary(x => x.Id);
        }

        protected override Uri GetItemUrl(DateTime notModifiedAfterDate, int start, int count)
        {
            // Only start and count shape the page URL; the date argument is ignored.
            var url = typeToUrlService.WSStorageLocation(start, count);
            return url;
        }

        protected override async Task<BackOfficeStorageLocation> GetItemWithChilds(string id)
        {
            var item = await dbService.GetStorageLocationWithChilds(id);
            return item;
        }

        /// <summary>
        /// A null result returns without a transaction. Otherwise saves run before deletes, and any
        /// exception rolls back both and is rethrown.
        /// </summary>
        protected override async Task SaveSyncResult(StorageLocationSyncItemResult syncItemResult)
        {
            if (syncItemResult == null)
                return;

            dbService.StartTransaction();

            try
            {
                if (syncItemResult.ToSave?.Count() > 0)
                {
                    MvxLog.Trace("Will save {0} BackOfficeStorageLocation", syncItemResult.ToSave.Count);
                    await dbService.SaveStorageLocationsAsync(syncItemResult.ToSave);
                }

                if (syncItemResult.ToDelete?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficceStorageLocation", syncItemResult.ToDelete.Count);
                    await dbService.DeleteStorageLocationsAsync(syncItemResult.ToDelete);
                }

                dbService.Commit();
            }
            catch
            {
                dbService.RollBack();
                throw;
            }
        }
    }
}
