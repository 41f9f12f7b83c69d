/*
 * Plugs part-specific storage, URLs and settings into the generic paginated sync base class. The
 * base class drives the run through the overrides here: it reads the page size and flags, builds
 * count and page requests through the URL methods, and loads local parts with their bodies and
 * stocks for comparison. It then hands each PartSyncItemResult to SaveSyncResult. SaveSyncResult
 * writes saved parts and removes deleted parts, bodies and stocks inside one database transaction,
 * and rolls back on failure.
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

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Parts
{
    public class PartPaginatedSyncService
        : PaginatedSyncService<BackOfficePart, PartSyncItemResult>
    {
        readonly IDBService dbService;
        readonly ITypeToUrlService typeToUrlService;
        readonly IBackOfficeParametersService backOfficeParametersService;

        /// <summary>
        /// Progress display is on for the part sync. The property has a setter, so it starts true
        /// but can be changed.
        /// </summary>
        protected override bool DisplayProgress 
        {
            get;
            set;
        } = true;

        public PartPaginatedSyncService(
            IDeltaSyncService<BackOfficePart> deltaSyncService,
            IBackOfficeComparisonService<BackOfficePart> backOfficeComparison,
            ISyncWithChildsService<BackOfficePart, PartSyncItemResult> syncService,
            IBackOfficeComFactory backOfficeComFactory,
            IProgressView progressView,
            IMvxLogProvider mvxLogProvider,
            ITypeToUrlService typeToUrlService,
            IDBService dbService,
            IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher,
            IMvxMessenger mvxMessenger,
            IBackOfficeParametersService backOfficeParametersService)
            : base(deltaSyncService, backOfficeComparison, syncService, backOfficeComFactory, progressView, mvxLogProvider, mvxMainThreadAsyncDispatcher, mvxMessenger)
        {

            this.typeToUrlService = typeToUrlService;
            this.dbService = dbService;
            this.backOfficeParametersService = backOfficeParametersService;
        }

        protected override bool CanSyncDiff => true;
        /// <summary>
        /// This is evaluated on each read, so it asks the parameters service every time. The
        /// SmallPageSizePaginatedSync flag chooses the small part page size; otherwise the general
        /// paginated page size is used.
        /// </summary>
        protected override int PageSize => backOfficeParametersService.GetPartParameters().SmallPageSizePaginatedSync ? NumericHelper.PaginatedSyncSmallPartPageSize : NumericHelper.PaginatedSyncPageSize;
        protected override bool Paginated => true;

        protected override async Task DeleteItems(IList<string> ids)
        {
            await dbService.DeletePartsAsync(ids);
        }

        /// <summary>
        /// The count URL does not depend on the date argument; it comes straight from the URL
        /// service.
        /// </summary>
        protected override Uri GetItemCountUrl(DateTime notModifiedAfterDate)
        {
            var uri = typeToUrlService.WSPartCount();
            return uri;
        }

        protected override async Task<IDictionary<string, BackOfficePart>> GetItemsWithChilds()
        {
            var parts = await dbService.GetPartsWithChilds();
            // Parts are keyed by Id for lookup, and ToDictionary throws if two stored parts share
            // an Id.
            return parts.ToDictionary(x => x.Id);
        }

        protected override Uri GetItemUrl(DateTime notModifiedAfterDate, int start, int count)
        {
            // start and count are passed through, so each call addresses one page of parts.
            var uri = typeToUrlService.WSPart(start, count);
            return uri;
        }

        protected override async Task<BackOfficePart> GetItemWithChilds(string id)
        {
            var item =  await dbService.GetPartWithChilds(id);
            return item;
        }

        protected override async Task SaveSyncResult(PartSyncItemResult syncItemResult)
        {
            // A null result writes nothing and opens no transaction.
            if (syncItemResult == null)
                return;

            // Every step below shares one transaction, so the saves and deletions for a result are
            // applied together or not at all.
            dbService.StartTransaction();
            try
            {
                // Each step runs only when its list has items, so an empty result opens and
                // commits a transaction with no writes.
                if (syncItemResult.ToSave?.Count() > 0)
                {
                    MvxLog.Trace("Will save {0} BackOfficePart", syncItemResult.ToSave.Count);
                    await dbService.SavePartsAsync(syncItemResult.ToSave);

                }

                if (syncItemResult.ToDelete?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficcePart", syncItemResult.ToDelete.Count);
                    await dbService.DeletePartsAsync(syncItemResult.ToDelete);
                }

                if (syncItemResult.ToDeleteBodies?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficePartBody", syncItemResult.ToDeleteBodies.Count);
                    await dbService.DeleteItemsAsync(syncItemResult.ToDeleteBodies);

                }

                if (syncItemResult.ToDeletePartStocks?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficePartStock", syncItemResult.ToDeletePartStocks.Count);
                    await dbService.DeleteItemsAsync(syncItemResult.ToDeletePartStocks);

                }

                // An exception in any step above skips the commit and rolls the transaction back.
                dbService.Commit();
            }
            catch
            {
                // After the rollback the exception is rethrown, so the caller still sees the
                // failure.
                dbService.RollBack();
                throw;
            }
        }
    }
}
