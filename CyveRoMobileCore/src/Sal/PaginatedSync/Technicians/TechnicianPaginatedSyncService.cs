/*
 * Adapts the generic PaginatedSyncService to technicians, with local storage through dbService and
 * the back-office address through typeToUrlService. This sync is neither paginated nor diff-based:
 * CanSyncDiff and Paginated are fixed to false, GetItemUrl returns one full URL whatever start and
 * count are, and GetItemCountUrl throws NotSupportedException. SaveSyncResult writes saves,
 * technician deletions and body deletions inside one database transaction and rolls it back,
 * rethrowing, if any step fails.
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

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Technicians
{
    public class TechnicianPaginatedSyncService : PaginatedSyncService<BackOfficeTechnician, TechnicianSyncItemResult>
    {
        private readonly IDBService dbService;
        private readonly ITypeToUrlService typeToUrlService;

        protected override bool DisplayProgress { get; set; } = false;

        public TechnicianPaginatedSyncService(IDeltaSyncService<BackOfficeTechnician> deltaSyncService,
            IBackOfficeComparisonService<BackOfficeTechnician> backOfficeComparison,
            ISyncWithChildsService<BackOfficeTechnician, TechnicianSyncItemResult> syncService,
            IBackOfficeComFactory backOfficeComFactory,
            IProgressView progressView, IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService, IDBService dbService,
            IMvxMessenger mvxMessenger, IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher)
            : base(deltaSyncService, backOfficeComparison, syncService, backOfficeComFactory, progressView, mvxLogProvider, mvxMainThreadAsyncDispatcher, mvxMessenger)
        {
            this.typeToUrlService = typeToUrlService;
            this.dbService = dbService;
        }

        protected override bool CanSyncDiff => false;

        protected override int PageSize => NumericHelper.PaginatedSyncPageSize;

        protected override bool Paginated => false;

        protected override async Task DeleteItems(IList<string> ids)
        {
            await dbService.DeleteTechniciansAsync(ids);
        }

        protected override Uri GetItemCountUrl(DateTime notModifiedAfterDate)
        {
            // Throws for every date; no technician count URL is provided.
            throw new NotSupportedException();
        }

        /// <summary>
        /// ToDictionary throws on a duplicate or null Id, so every stored technician needs a
        /// distinct non-null Id; SyncBaseProperties writes an empty string when the source Id is
        /// null.
        /// </summary>
        protected override async Task<IDictionary<string, BackOfficeTechnician>> GetItemsWithChilds()
        {
            var technicians = await dbService.GetTechniciansWithChilds();
            return technicians.ToDictionary(x => x.Id);
        }

        protected override Uri GetItemUrl(DateTime notModifiedAfterDate, int start, int count)
        {
            // start, count and the date are all ignored, so every request targets the same
            // full-list URL for BackOfficeTechnician.
            var url = typeToUrlService.GetFullUrl<BackOfficeTechnician>();
            return url;
        }

        protected override async Task<BackOfficeTechnician> GetItemWithChilds(string id)
        {
            var item = await dbService.GetTechnicianWithChilds(id);
            return item;
        }

        protected override async Task SaveSyncResult(TechnicianSyncItemResult syncItemResult)
        {
            // Null means nothing to write and no transaction is started.
            if (syncItemResult == null)
                return;

            dbService.StartTransaction();

            try
            {
                // TechnicianSyncItemResult creates all three lists and exposes no setters, so
                // these null guards in practice only skip empty lists.
                if (syncItemResult.ToSave?.Count() > 0)
                {
                    MvxLog.Trace("Will save {0} BackOfficeTechnician", syncItemResult.ToSave.Count);
                    await dbService.SaveTechniciansAsync(syncItemResult.ToSave);
                }

                if (syncItemResult.ToDelete?.Count() > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficceTechnician", syncItemResult.ToDelete.Count);
                    await dbService.DeleteTechniciansAsync(syncItemResult.ToDelete);
                }

                // ToDeleteBodies is filled by TechnicianSyncService.SyncTechnicianBodies with
                // bodies removed from their technician; they are deleted here as separate rows.
                if (syncItemResult.ToDeleteBodies?.Count > 0)
                {
                    MvxLog.Trace("Will Delete {0} BackOfficeTechnicianBody", syncItemResult.ToDeleteBodies.Count);
                    await dbService.DeleteItemsAsync(syncItemResult.ToDeleteBodies);
                }

                dbService.Commit();
            }
            catch
            {
                // Rollback covers all three writes, and the exception is rethrown unchanged.
                dbService.RollBack();
                throw;
            }
        }
    }
}
