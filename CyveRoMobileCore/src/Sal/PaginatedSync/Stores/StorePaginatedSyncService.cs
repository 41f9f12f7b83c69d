/*
 * Plugs store-specific storage and back-office addresses into the generic PaginatedSyncService.
 * Page URLs come from typeToUrlService using start and count, local stores are read with their
 * children from dbService and keyed by Id, and diff sync is allowed only when the store parameters
 * report HasSyncDiff. SaveSyncResult writes saves, store deletions and body deletions inside one
 * database transaction, rolling back and rethrowing if any write fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using DMA.Common;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Stores
{
    public class StorePaginatedSyncService : PaginatedSyncService<BackOfficeStore, StoreSyncItemResult>
    {
        private readonly IDBService dbService;
        private readonly ITypeToUrlService typeToUrlService;
        private readonly IBackOfficeParametersService backOfficeParametersService;

        protected override bool DisplayProgress { get; set; } = false;

        public StorePaginatedSyncService(IDeltaSyncService<BackOfficeStore> deltaSyncService,
            IBackOfficeComparisonService<BackOfficeStore> backOfficeComparison,
            ISyncWithChildsService<BackOfficeStore, StoreSyncItemResult> syncService,
            IBackOfficeComFactory backOfficeComFactory,
            IProgressView progressView, IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService, IDBService dbService,
            IBackOfficeParametersService backOfficeParametersService,
            IMvxMessenger mvxMessenger, IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher)
            : base(deltaSyncService, backOfficeComparison, syncService, backOfficeComFactory, progressView, mvxLogProvider, mvxMainThreadAsyncDispatcher, mvxMessenger)
        {
            this.typeToUrlService = typeToUrlService;
            this.dbService = dbService;
            this.backOfficeParametersService = backOfficeParametersService;
        }

        /// <summary>
        /// Expression-bodied, so the parameters are read again on every access and a change to them
        /// applies at the next check without recreating the service.
        /// </summary>
        protected override bool CanSyncDiff => this.backOfficeParametersService.GetStoreParameters().HasSyncDiff;

        protected override int PageSize => NumericHelper.PaginatedSyncPageSize;

        protected override bool Paginated => true;

        protected override async Task DeleteItems(IList<string> ids)
        {
            await dbService.DeleteStoresAsync(ids);
        }

        /// <summary>
        /// The date argument is not used; the same count URL is returned for any cutoff.
        /// </summary>
        protected override Uri GetItemCountUrl(DateTime notModifiedAfterDate)
        {
            var url = typeToUrlService.WSStoreCount();
            return url;
        }

        /// <summary>
        /// ToDictionary throws if two stored stores share an Id or an Id is null, so each local
        /// store needs a distinct non-null Id.
        /// </summary>
        protected override async Task<IDictionary<string, BackOfficeStore>> GetItemsWithChilds()
        {
            var stores = await dbService.GetStoresWithChilds();
            return stores.ToDictionary(x => x.Id);
        }

        /// <summary>
        /// Only start and count shape the page URL; the date is not passed on.
        /// </summary>
        protected override Uri GetItemUrl(DateTime notModifiedAfterDate, int start, int count)
        {
            var url = typeToUrlService.WSStore(start, count);
            return url;
        }

        protected override async Task<BackOfficeStore> GetItemWithChilds(string id)
        {
            var item = await dbService.GetStoreWithChilds(id);
            return item;
        }

        protected override async Task SaveSyncResult(StoreSyncItemResult syncItemResult)
        {
            // A null result means nothing to write, so no transaction is opened.
            if (syncItemResult == null)
                return;

            // All three writes share this transaction, so they are committed together or rolled
            // back together.
            dbService.StartTransaction();

            try
            {
                // When ToSave is null the lifted comparison null > 0 is false, so the block is
                // skipped; the two checks below behave the same way.
                if (syncItemResult.ToSave?.Count() > 0)
                {
                    MvxLog.Trace("Will save {0} BackOfficeStore", syncItemResult.ToSave.Count);
                    await dbService.SaveStoresAsync(syncItemResult.ToSave);
                }

                if (syncItemResult.ToDelete?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficceStore", syncItemResult.ToDelete.Count);
                    await dbService.DeleteStoresAsync(syncItemResult.ToDelete);
                }

                // Bodies queued by the sync step are removed as their own rows through the generic
                // DeleteItemsAsync.
                if (syncItemResult.ToDeleteBodies?.Count > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficeStoreBody", syncItemResult.ToDeleteBodies.Count);
                    await dbService.DeleteItemsAsync(syncItemResult.ToDeleteBodies);
                }

                dbService.Commit();
            }
            catch
            {
                // Any exception from the writes undoes the whole transaction and is rethrown with
                // its original stack, so the caller still sees the failure.
                dbService.RollBack();
                throw;
            }
        }
    }
}
