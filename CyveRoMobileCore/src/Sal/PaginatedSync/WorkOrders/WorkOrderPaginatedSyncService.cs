/*
 * Specializes the generic paginated sync base for work orders by overriding its hooks: URLs for
 * the server count and page requests, reads of local work orders with their children, deletion of
 * local work orders, and saving of each sync result. Deleting a work order also removes its
 * downloaded files from disk. Paths are built by joining appGmPath.BackOfficeFilePath with each
 * stored file name. SaveSyncResult runs every database change for one result inside a single
 * dbService transaction, rolling back and rethrowing on any exception. When the sync ends,
 * settings.FirstWorkOrderSyncDone is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.WorkOrders
{
    public class WorkOrderPaginatedSyncService : PaginatedSyncService<WorkOrder, WorkOrderSyncItemResult>
    {
        /// <summary>
        /// Supplies BackOfficeFilePath, the folder that every deleted file name is joined to; when
        /// it is empty, DeleteItems collects no file paths at all.
        /// </summary>
        private readonly IAppGMPath appGmPath;
        private readonly IDBService dbService;
        private readonly ILoadAndSaveFile loadAndSaveFile;
        private readonly IMainSettings settings;
        private readonly ITranslationsService transService;
        private readonly ITypeToUrlService typeToUrlService;

        protected override bool DisplayProgress { get; set; } = false;

        public WorkOrderPaginatedSyncService(IDeltaSyncService<WorkOrder> deltaSyncService, IBackOfficeComparisonService<WorkOrder> backOfficeComparison, ISyncWithChildsService<WorkOrder, WorkOrderSyncItemResult> syncService, IBackOfficeComFactory backOfficeComFactory, IProgressView progressView, MvvmCross.Logging.IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService, IDBService dbService, IMvxMessenger mvxMessenger, IMainSettings settings, IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatchers, IAppGMPath appGmPath, ILoadAndSaveFile loadAndSaveFile, ITranslationsService transService)
            : base(deltaSyncService, backOfficeComparison, syncService, backOfficeComFactory, progressView, mvxLogProvider, mvxMainThreadAsyncDispatchers, mvxMessenger)
        {
            this.appGmPath = appGmPath;
            this.dbService = dbService;
            this.loadAndSaveFile = loadAndSaveFile;
            this.settings = settings;
            this.transService = transService;
            this.typeToUrlService = typeToUrlService;
        }

        protected override bool CanSyncDiff => true;

        protected override int PageSize => NumericHelper.PaginatedSyncWorkOrderPageSize;

        protected override bool Paginated => true;

        /// <summary>
        /// Does nothing for a null or empty id list. Each work order is loaded with its children
        /// first, so their file names are still readable before the database rows are removed.
        /// </summary>
        protected override async Task DeleteItems(IList<string> ids)
        {
            if (ids != null && ids.Any())
            {
                // Collects paths across all ids, so the files are deleted in one batch call rather
                // than one call per work order.
                var listFiles = new List<string>();

                foreach (var id in ids)
                {
                    var workOrder = await dbService.GetBackOfficeWorkOrderWithChilds(id);

                    if (workOrder.Files != null)
                    {
                        foreach (var wof in workOrder.Files)
                        {
                            // Files, related files and signatures need IsDownloaded; taken
                            // signatures and WR files below are added without that check. For
                            // example, a BackOfficeFilePath of "/data/bo" and a FileName of
                            // "a.pdf" give "/data/bo/a.pdf".
                            if (wof.IsDownloaded && !string.IsNullOrEmpty(wof.FileName) && !string.IsNullOrEmpty(appGmPath.BackOfficeFilePath))
                                listFiles.Add(Path.Combine(appGmPath.BackOfficeFilePath, wof.FileName));
                        }
                    }

                    if (workOrder.RelatedFiles != null)
                    {
                        foreach (var wof in workOrder.RelatedFiles)
                        {
                            if (wof.IsDownloaded && !string.IsNullOrEmpty(wof.FileName) && !string.IsNullOrEmpty(appGmPath.BackOfficeFilePath))
                                listFiles.Add(Path.Combine(appGmPath.BackOfficeFilePath, wof.FileName));
                        }
                    }

                    if (workOrder.Signatures != null)
                    {
                        foreach (var wosign in workOrder.Signatures)
                        {
                            if (wosign.IsDownloaded && !string.IsNullOrEmpty(wosign.FileName) && !string.IsNullOrEmpty(appGmPath.BackOfficeFilePath))
                                listFiles.Add(Path.Combine(appGmPath.BackOfficeFilePath, wosign.FileName));
                        }
                    }

                    if (workOrder.TakenSignatures != null)
                    {
                        foreach (var wrSign in workOrder.TakenSignatures)
                        {
                            if (!string.IsNullOrEmpty(wrSign.FileName) && !string.IsNullOrEmpty(appGmPath.BackOfficeFilePath))
                                listFiles.Add(Path.Combine(appGmPath.BackOfficeFilePath, wrSign.FileName));
                        }
                    }

                    // If WR or its Files is null, the lifted comparison yields false and the block
                    // is skipped, as it is for an empty list.
                    if (workOrder.WR?.Files?.Count > 0)
                    {
                        foreach (var file in workOrder.WR.Files)
                        {
                            if (!string.IsNullOrEmpty(file.FileName) && !string.IsNullOrEmpty(appGmPath.BackOfficeFilePath))
                                listFiles.Add(Path.Combine(appGmPath.BackOfficeFilePath, file.FileName));
                        }
                    }
                }


                // Files on disk go first; the work order rows for every id are then deleted in one
                // call.
                if (listFiles.Count > 0)
                {
                    await loadAndSaveFile.DeleteFiles(listFiles);
                }

                await dbService.DeleteBackOfficeWorkOrders(ids);
            }
        }

        /// <summary>
        /// The cutoff date is passed to the URL service unchanged.
        /// </summary>
        protected override Uri GetItemCountUrl(DateTime notModifiedAfterDate)
        {
            return typeToUrlService.WSWorkOrderCount(notModifiedAfterDate);
        }

        /// <summary>
        /// Keyed by Id; two local work orders sharing an Id would make ToDictionary throw
        /// ArgumentException.
        /// </summary>
        protected override async Task<IDictionary<string, WorkOrder>> GetItemsWithChilds()
        {
            var WorkOrders = await dbService.GetBackOfficeWorkOrdersWithChilds();

            return WorkOrders.ToDictionary(x => x.Id);
        }

        /// <summary>
        /// start and count select the page and are passed through unchanged.
        /// </summary>
        protected override Uri GetItemUrl(DateTime notModifiedAfterDate, int start, int count)
        {
            return typeToUrlService.WSWorkOrder(notModifiedAfterDate, start, count);
        }

        protected override async Task<WorkOrder> GetItemWithChilds(string id)
        {
            return await dbService.GetBackOfficeWorkOrderWithChilds(id);
        }

        /// <summary>
        /// Runs the base end-of-sync handling before recording that a work order sync has
        /// completed.
        /// </summary>
        protected override void OnSyncEnd()
        {
            base.OnSyncEnd();
            settings.FirstWorkOrderSyncDone = true;
        }

        /// <summary>
        /// Times the whole save. The elapsed time is only logged on success, because a failure
        /// rethrows after rollback.
        /// </summary>
        protected override async Task SaveSyncResult(WorkOrderSyncItemResult syncItemResult)
        {
            var stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();

            // The transaction begins before the try, so RollBack in the catch always has an open
            // transaction to undo.
            dbService.StartTransaction();            

            try
            {
                // When syncItemResult is null, the ?. yields null and the comparison is false.
                // This holds for every similar check below, so each delete step is skipped instead
                // of throwing.
                if (syncItemResult?.UserInLinesToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.UserInLinesToDel);

                if (syncItemResult?.AuthStatesToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.AuthStatesToDel);

                if (syncItemResult?.RTasksToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.RTasksToDel);

                if (syncItemResult?.RJobTasksToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.RJobTasksToDel);

                if (syncItemResult?.RJobTaskTasksToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.RJobTaskTasksToDel);

                if (syncItemResult?.TasksToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.TasksToDel);

                if (syncItemResult?.JobTasksToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.JobTasksToDel);

                if (syncItemResult?.JobTaskTasksToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.JobTaskTasksToDel);

                if (syncItemResult?.WoMeterToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.WoMeterToDel);

                if (syncItemResult?.WrMeterToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.WrMeterToDel);

                if (syncItemResult?.PartsToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.PartsToDel);
            
                if (syncItemResult?.TechniciansToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.TechniciansToDel);
            
                // Shared across the files, related files, job task files and signatures lists.
                // Each list's paths are gathered before its rows are deleted, and all files are
                // removed from disk in one call afterwards.
                var filesToDel = new List<string>();
                if (syncItemResult?.FilesToDel.Count > 0)
                {                
                    foreach (var file in syncItemResult?.FilesToDel)
                    {
                        // Only downloaded entries with a non-empty name become disk paths. Rows
                        // for entries that were never downloaded are still deleted below.
                        if (file.IsDownloaded && file.FileName != string.Empty)
                            filesToDel.Add(Path.Combine(appGmPath.BackOfficeFilePath, file.FileName));
                    }                
                }
                if (syncItemResult?.FilesToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.FilesToDel);

                if (syncItemResult?.RelatedFilesToDel.Count > 0)
                {                
                    foreach (var file in syncItemResult?.RelatedFilesToDel)
                    {
                        if (file.IsDownloaded && file.FileName != string.Empty)
                            filesToDel.Add(Path.Combine(appGmPath.BackOfficeFilePath, file.FileName));
                    }
                }
                if (syncItemResult?.RelatedFilesToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.RelatedFilesToDel);

                if (syncItemResult?.JobTaskFilesToDel.Count > 0)
                {                
                    foreach (var file in syncItemResult?.JobTaskFilesToDel)
                    {
                        // Uses IsNullOrEmpty here, whereas the other three lists compare only
                        // against string.Empty.
                        if (file.IsDownloaded && !string.IsNullOrEmpty(file.FileName))
                            filesToDel.Add(Path.Combine(appGmPath.BackOfficeFilePath, file.FileName));
                    }
                }
                if (syncItemResult?.JobTaskFilesToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.JobTaskFilesToDel);


                if (syncItemResult?.SignatureToDel.Count > 0)
                {                
                    foreach (var file in syncItemResult?.SignatureToDel)
                    {
                        if (file.IsDownloaded && file.FileName != string.Empty)
                            filesToDel.Add(Path.Combine(appGmPath.BackOfficeFilePath, file.FileName));
                    }
                }
                if (syncItemResult?.SignatureToDel.Count > 0)
                    await dbService.DeleteItemsAsync(syncItemResult?.SignatureToDel);

                // Runs after every child row deletion and before work orders are saved or deleted.
                if (filesToDel.Count > 0)
                {
                    await loadAndSaveFile.DeleteFiles(filesToDel);
                }      

                // Saving happens after all child deletions, within the same transaction.
                if (syncItemResult?.ToSave?.Count > 0)
                {
                    MvxLog.Trace("Will save {0} WorkOrder", syncItemResult.ToSave.Count);
                    await dbService.SaveBackOfficeWorkOrders(syncItemResult.ToSave);
                }

                // ToDelete is counted with LINQ Count() here, but with the Count property in the
                // trace below.
                if (syncItemResult?.ToDelete?.Count() > 0)
                {
                    // Above 100 ids, the visible progress view switches to a processing label. For
                    // example, 150 ids trigger it, while exactly 100 do not.
                    if (syncItemResult?.ToDelete?.Count() > 100)
                        UpdateProgressViewSetIsProcessing();                

                    MvxLog.Trace("Will Delete {0} WorkOrder", syncItemResult.ToDelete.Count);
                    await dbService.DeleteBackOfficeWorkOrders(syncItemResult.ToDelete);
                }

                // Reached only when every delete and save above has succeeded; any exception skips
                // it and goes to RollBack.
                dbService.Commit();
            }
            catch
            {
                dbService.RollBack();
                // Rethrown so the caller sees the failure after the database changes are undone.
                throw;
            }

            stopwatch.Stop();
            MvxLog.Trace("Took {0} ms to save all", stopwatch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Only relabels a progress view that is already showing, using the translated processing
        /// text. If the view is not shown, nothing happens.
        /// </summary>
        private void UpdateProgressViewSetIsProcessing()
        {
            if (ProgressView.IsShowingProgressView())
            {                
                ProgressView.ShowProgressView(transService.GetLabel(Label.StrProcessing));               
            }
        }
    }
}
