/*
 * Syncs issuers from the back office into the local database through the generic
 * PaginatedSyncService pipeline. The overrides set up that pipeline: no diff sync, no pagination,
 * no progress display, and one URL for the whole issuer set. All local reads and writes go through
 * IDBService. SaveSyncResult writes one IssuerSyncItemResult, built by the injected sync service,
 * inside a single transaction.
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

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Issuers
{
    public class IssuerPaginatedSyncService : PaginatedSyncService<BackOfficeIssuer, IssuerSyncItemResult>
    {
        private readonly IDBService dbService;
        private readonly ITypeToUrlService typeToUrlService;
        protected override bool DisplayProgress { get; set; } = false;

        public IssuerPaginatedSyncService(IDeltaSyncService<BackOfficeIssuer> deltaSyncService,
            IBackOfficeComparisonService<BackOfficeIssuer> backOfficeComparison,
            ISyncWithChildsService<BackOfficeIssuer, IssuerSyncItemResult> syncService,
            IBackOfficeComFactory backOfficeComFactory, IProgressView progressView, IMvxLogProvider mvxLogProvider,
            ITypeToUrlService typeToUrlService, IDBService dbService, IMvxMessenger mvxMessenger, IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher)
            : base(deltaSyncService, backOfficeComparison, syncService, backOfficeComFactory, progressView, mvxLogProvider, mvxMainThreadAsyncDispatcher, mvxMessenger)
        {
            this.typeToUrlService = typeToUrlService;
            this.dbService = dbService;
        }

        /// <summary>
        /// Diff sync and paging are turned off for issuers, which is why GetItemUrl ignores its
        /// date, start and count arguments.
        /// </summary>
        protected override bool CanSyncDiff => false;

        protected override int PageSize => NumericHelper.PaginatedSyncPageSize;

        protected override bool Paginated => false;

        protected override async Task DeleteItems(IList<string> ids)
        {
            await dbService.DeleteIssuersAsync(ids);
        }

        protected override Uri GetItemCountUrl(DateTime notModifiedAfterDate)
        {
            throw new NotImplementedException();
        }

        protected override async Task<IDictionary<string, BackOfficeIssuer>> GetItemsWithChilds()
        {
            var issuers = await dbService.GetIssuersWithChilds();
            // Issuers are keyed by Id, and ToDictionary throws if two issuers share an Id or an Id
            // is null.
            return issuers.ToDictionary(x => x.Id);
        }

        protected override Uri GetItemUrl(DateTime notModifiedAfterDate, int start, int count)
        {
            // Returns the full issuer URL from ITypeToUrlService whatever the arguments, so every
            // call targets the same endpoint.
            var newUrl = typeToUrlService.GetFullUrl<BackOfficeIssuer>();
            return newUrl;
        }

        protected override async Task<BackOfficeIssuer> GetItemWithChilds(string id)
        {
            var item = await dbService.GetIssuerWithChilds(id);
            return item;
        }

        protected override async Task SaveSyncResult(IssuerSyncItemResult syncItemResult)
        {
            // A null result writes nothing and opens no transaction.
            if (syncItemResult == null)
                return;

            // Saves and deletes commit together; an exception before Commit rolls the transaction
            // back.
            dbService.StartTransaction();
            try
            {
                // The null-conditional Count compared with zero is false for a null list, so a
                // null list and an empty list both skip their write. For example, ToSave with
                // three issuers and empty delete lists runs only the save.
                if (syncItemResult.ToSave?.Count() > 0)
                {
                    MvxLog.Trace("Will save {0} BackOfficeIssuer", syncItemResult.ToSave.Count);
                    await dbService.SaveIssuersAsync(syncItemResult.ToSave);
                }

                if (syncItemResult.ToDelete?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficceIssuer", syncItemResult.ToDelete.Count);
                    await dbService.DeleteIssuersAsync(syncItemResult.ToDelete);
                }

                if (syncItemResult.ToDeleteBodies?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficeIssuerBody", syncItemResult.ToDeleteBodies.Count);
                    await dbService.DeleteItemsAsync(syncItemResult.ToDeleteBodies);
                }
                dbService.Commit();
            }
            catch
            {
                // Rethrowing after the rollback lets the caller see the failure instead of
                // assuming the result was stored.
                dbService.RollBack();
                throw;
            }
        }
    }
}
