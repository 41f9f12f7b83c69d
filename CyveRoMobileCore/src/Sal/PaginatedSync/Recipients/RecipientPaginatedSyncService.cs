/*
 * Plugs recipient storage and URLs into the generic PaginatedSyncService. The overrides read
 * recipients with their bodies from the local database keyed by Id, give one URL for fetching
 * them, delete them by id, and persist a RecipientSyncItemResult in a single transaction.
 * Pagination, diff sync and the progress display are switched off for recipients, and no
 * item-count URL is provided.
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

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Recipients
{
    public class RecipientPaginatedSyncService : PaginatedSyncService<BackOfficeRecipient, RecipientSyncItemResult>
    {
        private readonly ITypeToUrlService typeToUrlService;
        private readonly IDBService dbService;

        protected override bool DisplayProgress { get; set; } = false;

        public RecipientPaginatedSyncService(IDeltaSyncService<BackOfficeRecipient> deltaSyncService,
            IBackOfficeComparisonService<BackOfficeRecipient> backOfficeComparison,
            ISyncWithChildsService<BackOfficeRecipient, RecipientSyncItemResult> syncService,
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
        /// Recipients are handled without diff sync and without paging, unlike storage locations,
        /// which enable both.
        /// </summary>
        protected override bool CanSyncDiff => false;

        protected override int PageSize => NumericHelper.PaginatedSyncPageSize;

        protected override bool Paginated => false;

        protected override async Task DeleteItems(System.Collections.Generic.IList<string> ids)
        {
            await dbService.DeleteRecipientsAsync(ids);
        }

        protected override Uri GetItemCountUrl(DateTime notModifiedAfterDate)
        {
            // Recipients have no count endpoint, so any call throws NotSupportedException.
            throw new NotSupportedException();
        }

        protected override async Task<System.Collections.Generic.IDictionary<string, BackOfficeRecipient>> GetItemsWithChilds()
        {
            var Recipients = await dbService.GetRecipientsWithChilds();
            // ToDictionary throws ArgumentException if two stored recipients share an Id, and
            // throws if an Id is null.
            return Recipients.ToDictionary(x => x.Id);
        }

        protected override Uri GetItemUrl(DateTime notModifiedAfterDate, int start, int count)
        {
            // The date, start and count arguments are ignored, so every call returns the same full
            // URL for the whole collection.
            var url = typeToUrlService.GetFullUrl<BackOfficeRecipient>();
            return url;
        }

        protected override async Task<BackOfficeRecipient> GetItemWithChilds(string id)
        {
            var item = await dbService.GetRecipientWithChilds(id);
            return item;
        }

        protected override async Task SaveSyncResult(RecipientSyncItemResult syncItemResult)
        {
            // A null result returns before a transaction is opened, so nothing needs to be
            // committed or rolled back.
            if (syncItemResult == null)
                return;

            // The save, the recipient deletes and the body deletes happen in this order inside one
            // transaction. Any exception rolls all of them back and is rethrown to the caller.
            dbService.StartTransaction();

            try
            {
                // The null-conditional makes the comparison null > 0, which is false, so a null
                // list is skipped just like an empty one.
                if (syncItemResult.ToSave?.Count() > 0)
                {
                    MvxLog.Trace("Will save {0} BackOfficeRecipient", syncItemResult.ToSave.Count);
                    await dbService.SaveRecipientsAsync(syncItemResult.ToSave);
                }

                if (syncItemResult.ToDelete?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficceRecipient", syncItemResult.ToDelete.Count);
                    await dbService.DeleteRecipientsAsync(syncItemResult.ToDelete);
                }

                if (syncItemResult.ToDeleteBodies?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficeRecipientBody", syncItemResult.ToDeleteBodies.Count);
                    // Bodies are deleted as objects through the generic DeleteItemsAsync, not by
                    // id.
                    await dbService.DeleteItemsAsync(syncItemResult.ToDeleteBodies);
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
