/*
 * Keeps back-office inventories on the device in step with the server and sends locally recorded
 * inventory reports back. A sync run first decides between a full download and a delta download,
 * based on the stored last sync date. A full download runs two tasks at once: one pages items from
 * the server into a shared buffer, and the other merges that buffer into the local database as
 * items arrive. Changes are then written in one database transaction per batch. Sending reports
 * hands a list of inventories to the communication service, splits the outcome into accepted and
 * refused ids, and shows at most one message to the user. The remaining public methods pass
 * report, part and lookup work through to the database service with argument checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DMA.Common.Enums;
using DMA.Common.Errors;
using DMA.Common.Format;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.PaginatedSync;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Synchronization of BackOfficeInventories and InventoryReports.
    /// </summary>
    /// <seealso cref="CyveRo.Mobile.Core.Interfaces.IBoiSyncService" />
    /// <seealso cref="System.IDisposable" />
    public class BoiSyncService : IBoiSyncService, IDisposable
    {
        private readonly IBackOfficeComFactory backOfficeComFact;
        private readonly IDeltaSyncService<BackOfficeInventory> backOfficeInventoryDeltaSyncService;

        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IDBService db;
        private readonly IInventoryComparisonService inventoryComparisonService;
        private readonly IInventorySyncService inventorySyncService;
        private readonly IMvxMainThreadAsyncDispatcher mainThreadDispatcher;
        private readonly IMessageDialog messDial;
        private readonly IMvxMessenger messenger;
        private readonly IMvxLog mvxLog;
        private readonly IProgressView progressView;
        private readonly IMainSettings settings;
        private readonly ITranslationsService transService;
        private readonly ITypeToUrlService typeToUrlService;

        /// <summary>
        /// Subscription tokens for the disconnection and back-office-change messages; they are kept
        /// so Dispose can release both subscriptions.
        /// </summary>
        private MvxSubscriptionToken tokenDisconnect;
        private MvxSubscriptionToken tokenChangeBO;
        /// <summary>
        /// Communication service for the current back office. SyncItemsAsync fetches it fresh from
        /// the factory on every run, and the send path creates it lazily if no sync has run yet.
        /// </summary>
        private IBackOfficeComService boComService = null;
        /// <summary>
        /// Initial count 1, so at most one SyncItemsAsync run holds it at a time.
        /// </summary>
        private SemaphoreSlim semaphoreSlimSync = new SemaphoreSlim(1);

        /// <summary>
        /// Initializes a new instance of the <see cref="BoiSyncService" /> class.
        /// </summary>
        /// <param name="imainsettings">The imainsettings.</param>
        /// <param name="idbservice">The idbservice.</param>
        /// <param name="backOfficeComFact"></param>
        /// <param name="messenger">The messenger.</param>
        /// <param name="transService">The transService.</param>
        /// <param name="mvxLogProvider">The logging provider.</param>
        public BoiSyncService(IMainSettings imainsettings, IDBService idbservice,
                              IBackOfficeComFactory backOfficeComFact, IMvxMessenger messenger,
                              ITranslationsService transService, IDeltaSyncService<BackOfficeInventory> backOfficeInventoryDeltaSyncService,
                              IMessageDialog messDial, IMvxLogProvider mvxLogProvider, IInventoryComparisonService inventoryComparisonService,
                              IInventorySyncService inventorySyncService,
                              ITypeToUrlService typeToUrlService, IProgressView progressView, ICultureAndGlobalizationService cultureAndGlobalizationService,
                              IMvxMainThreadAsyncDispatcher mainThreadDispatcher)
        {
            settings = imainsettings;
            db = idbservice;
            this.backOfficeComFact = backOfficeComFact;
            this.messenger = messenger;
            this.backOfficeInventoryDeltaSyncService = backOfficeInventoryDeltaSyncService;
            this.typeToUrlService = typeToUrlService;
            this.inventoryComparisonService = inventoryComparisonService;
            this.inventorySyncService = inventorySyncService;
            this.transService = transService;
            this.messDial = messDial;
            this.progressView = progressView;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.mainThreadDispatcher = mainThreadDispatcher;

            // Subscriptions are made here, so each instance stays registered with the messenger
            // until Dispose releases the tokens.
            mvxLog = mvxLogProvider.GetLogFor(GetType().Name);
            tokenDisconnect = this.messenger.Subscribe<DisconnectionMessage>(DataCleared);
            tokenChangeBO = this.messenger.Subscribe<BackOfficeChangeMessage>(DataCleared);
        }

        public async Task DeleteInventoryReportAsync(string backOfficeInventoryId)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // Finds the report through its reference to the inventory, not through the report's
            // own id. If no report exists, nothing is deleted and only the timing is logged.
            InventoryReport report = await db.GetItemWhereAsync<InventoryReport>(x => x.RefBackOfficeInventory == backOfficeInventoryId);

            if (report != null)
                await db.DeleteInventoryReport(report.Id);

            sw.Stop();
            mvxLog.Debug("took {0} ms to delete backofficeinventoryreport", sw.ElapsedMilliseconds);
        }

        public async Task DeleteInventoryReportAsync(BackOfficeInventory backOfficeInventory)
        {
            if (backOfficeInventory == null)
                return;

            Stopwatch sw = new Stopwatch();
            sw.Start();

            // Without a loaded Report or a report id there is nothing to delete, so only the
            // elapsed time is logged.
            if (!string.IsNullOrEmpty(backOfficeInventory?.Report?.Id))
                await db.DeleteInventoryReport(backOfficeInventory.Report.Id);

            sw.Stop();
            mvxLog.Debug("took {0} ms to delete backofficeinventoryreport", sw.ElapsedMilliseconds);
        }

        public async Task DeleteInventoryReportPartAsync(BackOfficeInventory backOfficeInventory, string refPart)
        {
            if (backOfficeInventory == null || string.IsNullOrEmpty(refPart))
                return;

            // The part is removed from the in-memory Parts list as well as from the database, so
            // the caller's object matches storage afterwards. An unknown refPart changes nothing.
            if (backOfficeInventory.Report != null && backOfficeInventory.Report.Parts != null) {
                InventoryReportPart part = backOfficeInventory.Report.Parts.FirstOrDefault(x => x.Id == refPart);
                if (part != null) {
                    backOfficeInventory.Report.Parts.Remove(part);
                    await db.DeleteItemAsync(part);
                }
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose nulls each field it releases, so a second call finds nothing left to do.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public List<InventoryState> GetStates()
        {
            return db.GetItems<InventoryState>();
        }

        public async Task SaveBackOfficeInventoryAsync(BackOfficeInventory backOfficeInventory)
        {
            if (backOfficeInventory != null)
                await db.SaveBackOfficeInventory(backOfficeInventory);
        }

        public async Task SaveInventoryReportAsync(InventoryReport inventoryReport)
        {
            if (inventoryReport != null)
                await db.SaveInventoryReport(inventoryReport);
        }

        public async Task<SendResult> SendBackOfficeInventorytAsync(BackOfficeInventory backOfficeInventory)
        {
            // A null inventory yields an empty SendResult without touching the network.
            if (backOfficeInventory == null)
                return new SendResult();

            return await SendInventoryReportsAsync(new List<BackOfficeInventory> {
                backOfficeInventory
            });
        }

        public async Task<SendResult> SendInventoryReportAsync(string backOfficeInventoryId)
        {
            // The inventory is loaded with its children, so the report and its parts are available
            // to the send call.
            BackOfficeInventory backOfficeInventoryToSync = await db.GetBackOfficeInventoryWithChilds(backOfficeInventoryId);

            return await SendInventoryReportsAsync(new List<BackOfficeInventory> {
                backOfficeInventoryToSync
            });
        }

        /// <summary>
        /// Synchronises the inventory reports with the back office asynchronous.
        /// </summary>
        public async Task<SendResult> SendInventoryReportsAsync()
        {
            // Sends every inventory the database reports as waiting for sync. An empty list
            // returns an empty result before any service is created.
            IList<BackOfficeInventory> backOfficeInventoriesToSync = await db.GetBackOfficeInventoriesToSync();
            return await SendInventoryReportsAsync(backOfficeInventoriesToSync);
        }

        public async Task SyncItemsAsync(CancellationToken cancellationToken)
        {
            // A timeout of zero makes this a try-lock. If a sync is already running, this call
            // returns at once without syncing and without waiting.
            if (await semaphoreSlimSync.WaitAsync(0)) {
                try {
                    // The service is re-read from the factory on each run, so a change of back
                    // office is picked up by the next sync.
                    boComService = backOfficeComFact.GetBOComService();

                    await SyncBackOfficeInventoriesAsync(cancellationToken);
                } finally {
                    // Released in finally, so a failed or cancelled sync does not block later
                    // runs.
                    semaphoreSlimSync.Release();
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing) {
                if (semaphoreSlimSync != null) {
                    semaphoreSlimSync.Dispose();
                    semaphoreSlimSync = null;
                }
                if (tokenChangeBO != null) {
                    tokenChangeBO.Dispose();
                    tokenChangeBO = null;
                }
                if (tokenDisconnect != null) {
                    tokenDisconnect.Dispose();
                    tokenDisconnect = null;
                }
            }
        }

        private void DataCleared(MvxMessage message)
        {
        }

        private async Task DeleteBackOfficeInventoriesAsync(List<BackOfficeInventory> backofficeinventories)
        {
            if (backofficeinventories != null && backofficeinventories.Count > 0) {
                // Only ids are passed on, so the database layer decides how children of each
                // inventory are removed.
                await db.DeleteBackOfficeInventories(backofficeinventories.Select(x => x.Id).ToList());
            }
        }

        private void DisplayErrors(Dictionary<BackOfficeInventory, InventoryReportResponseResult> errorsByBackOfficeInventory, bool netError)
        {
            // A network failure takes precedence. Per-inventory errors are not shown when netError
            // is set.
            if (netError)
                messDial.SendLightMessage(transService.GetLabel(Label.NetworkErrorStandard));
            else if (errorsByBackOfficeInventory != null && errorsByBackOfficeInventory.Any()) {
                // Counts individual errors across all inventories, not inventories with errors.
                // Two inventories with one error each give 2, which selects the generic message.
                int numberErrors = errorsByBackOfficeInventory
                    .Where(x => x.Value.Errors != null)
                    .Sum(x => x.Value.Errors.Count());

                if (numberErrors > 1)
                    messDial.SendLightMessage(transService.GetLabel(Label.CantRecordCheckWOServerDetails));
                else if (numberErrors == 1) {
                    // With exactly one error in total, this entry is the only one with a non-empty
                    // Errors list, so First cannot fail here.
                    KeyValuePair<BackOfficeInventory, InventoryReportResponseResult> kvp = errorsByBackOfficeInventory.FirstOrDefault(x => x.Value.Errors != null && x.Value.Errors.Any());
                    IGmError error = kvp.Value.Errors.First();

                    messDial.SendLightMessage(error.Message);
                }
            }
        }

        private async Task<int> GetBackOfficeInventoriesCount(CancellationToken cancellationToken)
        {
            Uri url = typeToUrlService.WSBackOfficeInventoryCount();
            // The server returns the total number of inventories, which drives the paging loop and
            // the progress bar maximum.
            int count = await boComService.GetItemAsync<int>(url, cancellationToken);

            return count;
        }

        private async Task<ResultGetItem<BackOfficeInventory>> GetBackOfficeInventoriesOnline(SyncLockInfo<BackOfficeInventory> syncLockInfo, CancellationToken cancellationToken)
        {
            // Tracks whether ResetEvent was already set on the normal path, so the finally block
            // sets it only when the method leaves early or throws.
            bool eventSet = false;

            try {
                int count = await GetBackOfficeInventoriesCount(cancellationToken);

                // Cancellation returns null, but the finally block still sets ResetEvent, so the
                // database consumer task stops waiting and ends.
                if (cancellationToken.IsCancellationRequested)
                    return null;

                mvxLog.Trace("Begin download a total of {0} backofficeinventories", count);

                // The progress view is only turned into a determinate bar when one is already
                // showing. UI calls go through the main-thread dispatcher because this method runs
                // on a pool thread.
                await mainThreadDispatcher.ExecuteOnMainThreadAsync(() => {
                    if (progressView.IsShowingProgressView())
                        progressView.ShowDeterminateProgressView(count);
                });

                List<string> deletedBackOfficeInventories = new List<string>();
                List<BackOfficeInventory> backOfficeInventories = new List<BackOfficeInventory>();

                for (int page = 0; page < count; page++) {
                    // Because page < count, count - page is at least 1, so realCount is always 1.
                    // With count = 3 the loop makes three requests with start 0, 1 and 2, each
                    // asking for one item.
                    int realCount = Math.Min(1, count - page);

                    ResultGetItem<BackOfficeInventory> result = await GetBackOfficeInventoriesOnline(page, realCount, cancellationToken);

                    if (cancellationToken.IsCancellationRequested)
                        return null;

                    await mainThreadDispatcher.ExecuteOnMainThreadAsync(() => {
                        if (progressView.IsShowingProgressView())
                            progressView.UpdateValue(Math.Min(page + 1, count));
                    });

                    if (result != null) {
                        if (result.DeletedItems != null)
                            deletedBackOfficeInventories.AddRange(result.DeletedItems);

                        if (result.BackOfficeItems != null) {
                            backOfficeInventories.AddRange(result.BackOfficeItems);

                            // With a lock info, every downloaded page is also pushed under Locker
                            // into the shared buffer. SyncToDatabase drains that buffer
                            // concurrently, so both sides must hold Locker while touching
                            // DownloadedItems.
                            if (syncLockInfo != null) {
                                await syncLockInfo.Locker.WaitAsync();
                                syncLockInfo.DownloadedItems.AddRange(result.BackOfficeItems);
                                syncLockInfo.Locker.Release();
                            }
                        }
                    }
                }

                mvxLog.Trace("End to download all");

                if (syncLockInfo != null) {
                    // Setting the event tells SyncToDatabase that no more items will arrive, so it
                    // can do one final drain and stop.
                    eventSet = true;
                    syncLockInfo.ResetEvent.Set();
                }

                // The full downloaded list is returned as well, so the full sync can find stored
                // inventories that the server no longer lists.
                return new ResultGetItem<BackOfficeInventory> {
                    BackOfficeItems = backOfficeInventories,
                    DeletedItems = deletedBackOfficeInventories
                };
            } finally {
                // Covers exceptions and early returns, so the consumer loop is always released and
                // never waits forever on the event.
                if (syncLockInfo != null && !eventSet)
                    syncLockInfo.ResetEvent.Set();
            }
        }

        private async Task<ResultGetItem<BackOfficeInventory>> GetBackOfficeInventoriesOnline(int start, int count, CancellationToken cancellationToken)
        {
            mvxLog.Trace("Starting to download BackOfficeInventory: start {0}, count {1}", start, count);

            Stopwatch sw = new Stopwatch();
            sw.Start();

            Uri url = typeToUrlService.WSBackOfficeInventory(start, count);
            ResultGetItem<BackOfficeInventory> result = await boComService.GetItemAsync<ResultGetItem<BackOfficeInventory>>(url, cancellationToken);

            sw.Stop();
            // The null-conditional operators let the trace line run before the null result is
            // replaced below.
            mvxLog.Trace("Took {0} ms to Download {1} BackOfficeInventories, {2} Deleted ", sw.ElapsedMilliseconds, result?.BackOfficeItems?.Count(), result?.DeletedItems?.Count());

            // A null response, or null lists inside it, become empty ones, so callers can AddRange
            // and enumerate without null checks.
            if (result == null)
                result = new ResultGetItem<BackOfficeInventory>();

            result.DeletedItems = result.DeletedItems ?? new List<string>();
            result.BackOfficeItems = result.BackOfficeItems ?? new List<BackOfficeInventory>();

            return result;
        }

        private async Task SaveSyncResult(List<BackOfficeInventory> toBeSaved, List<BackOfficeInventory> toBeDeleted, List<BackOfficeInventoryPart> partsToDel)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // Part deletions, saves and inventory deletions of one batch commit together. Any
            // exception rolls back the whole batch and is rethrown to the sync caller.
            db.StartTransaction();
            try
            {
                // Obsolete parts are removed first, then inventories are saved, then whole
                // inventories are deleted. The timing trace is reached only on commit.
                if ((partsToDel.Count > 0))
                    await db.DeleteItemsAsync(partsToDel);

                if (toBeSaved.Count > 0) {
                    foreach (BackOfficeInventory backOfficeInventory in toBeSaved)
                        await SaveBackOfficeInventoryAsync(backOfficeInventory);
                }
                if ((toBeDeleted.Count > 0))
                    await DeleteBackOfficeInventoriesAsync(toBeDeleted);
                db.Commit();
            }
            catch
            {
                db.RollBack();
                throw;
            }

            sw.Stop();
            mvxLog.Trace("Took {0} ms to save all", sw.ElapsedMilliseconds);
        }

        private async Task<SendResult> SendInventoryReportsAsync(IList<BackOfficeInventory> backOfficeInventory)
        {
            SendResult result = new SendResult();
            Dictionary<BackOfficeInventory, InventoryReportResponseResult> errorsByBackOfficeInventory = new Dictionary<BackOfficeInventory, InventoryReportResponseResult>();
            bool netError = false;

            try {

                // A null or empty list returns an empty result before the communication service is
                // created. The finally block still runs DisplayErrors with an empty dictionary,
                // which shows nothing.
                if (backOfficeInventory == null || !backOfficeInventory.Any())
                    return result;

                if (boComService == null)
                    boComService = backOfficeComFact.GetBOComService();

                // The communication service fills errorsByBackOfficeInventory and receives the
                // save and delete report methods as callbacks to update local reports during the
                // send.
                await boComService.SendInventoryReportsAsync(backOfficeInventory, SaveInventoryReportAsync, DeleteInventoryReportAsync, errorsByBackOfficeInventory);

                // Each inventory the service recorded is classed by its errors: no errors means
                // accepted, any error means refused. Inventories the service never added to the
                // dictionary appear in neither list.
                foreach (var kvp in errorsByBackOfficeInventory) {
                    if (kvp.Value.Errors == null || !kvp.Value.Errors.Any())
                        result.Accepted.Add(kvp.Key.Id);
                    else {
                        result.Refused.Add(kvp.Key.Id);
                    }
                }
            } catch (GMException ex) {

                // Only communication errors with a timeout, network or connection subtype are
                // treated as network errors and turned into IsNetworkError. Any other GMException
                // is rethrown.
                if (ex.Error != null && ex.Error.ErrorType == GmErrorType.Communication &&
                    (ex.Error.ErrorSubtype == GmErrorSubtype.CommunicationTimeout || ex.Error.ErrorSubtype == GmErrorSubtype.CommunicationNetworkError || ex.Error.ErrorSubtype == GmErrorSubtype.CommunicationConnectionError)) {
                    netError = true;
                    result.IsNetworkError = true;
                } else
                    throw;
            } finally {
                // Runs on success, on network error and on rethrow, so the user sees a message
                // even when the exception propagates.
                DisplayErrors(errorsByBackOfficeInventory, netError);
            }

            return result;
        }

        private async Task SyncBackOfficeInventoriesAsync(CancellationToken cancellationToken)
        {
            messenger.Publish(new BackOfficeInventorySyncBegin(this));

            // The sync start time is taken before downloading. Storing it as the last sync date
            // means changes made on the server during the download are fetched again by the next
            // delta sync.
            DateTime startSync = await backOfficeInventoryDeltaSyncService.InitSyncDate();

            // A last sync date equal to the UTC minimum value means no sync has been recorded yet,
            // so a complete download is done. Any other date selects the delta download.
            if (settings.LastBackOfficeInventorySyncDate != DateTime.MinValue.ToUniversalTime()) {
                await SyncBackOfficeInventoriesDiffAsync(cancellationToken);
            } else {
                await SyncBackOfficeInventoriesCompleteAsync(cancellationToken);
            }

            // The sync date and the first-sync flag are only advanced when the run was not
            // cancelled, so a cancelled run is repeated in full. The end message is published
            // either way.
            if (!cancellationToken.IsCancellationRequested) {
                backOfficeInventoryDeltaSyncService.LastSyncDate = startSync;
                settings.FirstBackOfficeInventorySyncDone = true;
            }
            messenger.Publish(new BackOfficeInventorySyncEnd(this));
        }

        private async Task SyncBackOfficeInventoriesCompleteAsync(CancellationToken cancellationToken)
        {
            // SyncLockInfo is shared by the producer and consumer tasks and disposed only after
            // both have finished.
            using (SyncLockInfo<BackOfficeInventory> syncLockInfo = new SyncLockInfo<BackOfficeInventory>()) {
                Dictionary<string, BackOfficeInventory> dbBackOfficeInventoriesList = null;
                ResultGetItem<BackOfficeInventory> newItems = null;

                // Download and database merge run at the same time. Each downloaded page is merged
                // while later pages are still being fetched.
                await Task.WhenAll(
                    Task.Run(async () => {
                        newItems = await GetBackOfficeInventoriesOnline(syncLockInfo, cancellationToken);
                    }),
                    Task.Run(async () => {
                        dbBackOfficeInventoriesList = await SyncToDatabase(syncLockInfo);
                    }));

                // After cancellation, the reconciliation below is skipped, so no stored inventory
                // is deleted on the basis of a partial download.
                if (cancellationToken.IsCancellationRequested)
                    return;

                List<BackOfficeInventory> toBeDeletedTotal = new List<BackOfficeInventory>();
                // Any inventory that was stored before this sync and is absent from the complete
                // download is deleted. Each stored item is matched by a linear scan of the
                // downloaded list.
                foreach (BackOfficeInventory origItem in dbBackOfficeInventoriesList.Values) {
                    BackOfficeInventory newItem = newItems.BackOfficeItems.FirstOrDefault(x => x.Id == origItem.Id);

                    if (newItem == null)
                        toBeDeletedTotal.Add(origItem);
                }

                if (toBeDeletedTotal.Count > 0)
                    await DeleteBackOfficeInventoriesAsync(toBeDeletedTotal);
            }
        }

        private async Task SyncBackOfficeInventoriesDiffAsync(CancellationToken cancellationToken)
        {
            // No lock info is passed, so pages are only collected and returned, and merging starts
            // after the whole download.
            ResultGetItem<BackOfficeInventory> newItems = await GetBackOfficeInventoriesOnline(null, cancellationToken);

            if (cancellationToken.IsCancellationRequested)
                return;

            List<BackOfficeInventory> toBeSaved = new List<BackOfficeInventory>();
            List<BackOfficeInventory> toBeDeleted = new List<BackOfficeInventory>();
            List<BackOfficeInventoryPart> partsToDel = new List<BackOfficeInventoryPart>();

            Stopwatch sw = new Stopwatch();
            sw.Start();

            foreach (BackOfficeInventory newItem in newItems?.BackOfficeItems) {
                // Each downloaded inventory is matched against the database one id at a time, with
                // its children loaded for comparison.
                BackOfficeInventory origItem = await GetBackOfficeInventoryWithChilds(newItem.Id);

                if (origItem == null)
                    toBeSaved.Add(newItem);
                else
                    SyncOneBackOfficeInventory(origItem, newItem, toBeSaved, partsToDel);
            }

            // Ids the server reports as deleted are only queued if they exist locally. Unknown ids
            // are ignored.
            if (newItems.DeletedItems != null) {
                foreach (string id in newItems.DeletedItems) {
                    BackOfficeInventory toDel = await db.GetBackOfficeInventoryWithChilds(id);
                    if (toDel != null)
                        toBeDeleted.Add(toDel);
                }
            }

            sw.Stop();
            mvxLog.Trace("Took {0} ms to sync BackOfficeInventory and child", sw.ElapsedMilliseconds);

            // All inserts, updates and deletes of the delta run are written in one transaction.
            await SaveSyncResult(toBeSaved, toBeDeleted, partsToDel);
        }

        private void SyncOneBackOfficeInventory(BackOfficeInventory origItem, BackOfficeInventory newItem, List<BackOfficeInventory> toBeSaved, List<BackOfficeInventoryPart> partsToDel)
        {
            // isEqual becomes true when the base properties differ or when PartsSync returns true.
            // In either case the stored item, now updated, is queued for saving.
            bool isEqual = false;

            if (!inventoryComparisonService.IsEqual(origItem, newItem)) {
                // Values are copied from the downloaded item into the stored one, so the stored
                // object keeps its identity and children when saved.
                inventorySyncService.SyncBaseProperties(newItem, origItem);

                isEqual = true;
            }

            if (!inventoryComparisonService.PartsAreEqual(origItem, newItem))
                isEqual |= inventorySyncService.PartsSync(newItem, origItem, partsToDel);

            if (isEqual)
                toBeSaved.Add(origItem);
        }

        private async Task<Dictionary<string, BackOfficeInventory>> SyncToDatabase(SyncLockInfo<BackOfficeInventory> syncLockInfo)
        {
            mvxLog.Trace("Begin to load BackOfficeInventory from DB");
            // The full local set is loaded once and keyed by id. It is also returned so the caller
            // can find stored inventories missing from the download.
            Dictionary<string, BackOfficeInventory> dbBackOfficeInventoriesList = (await db.GetBackOfficeInventoriesWithChilds()).ToDictionary(x => x.Id);
            mvxLog.Trace("Load BackOfficeInventory from DB ended");

            bool continueWhile = true;
            bool lastTurn = false;

            do {
                // The buffer is copied and cleared under Locker, so items the producer adds while
                // this batch is saved wait for the next turn.
                await syncLockInfo.Locker.WaitAsync();
                List<BackOfficeInventory> currentDownloadedBackOfficeInventories = new List<BackOfficeInventory>(syncLockInfo.DownloadedItems);
                syncLockInfo.DownloadedItems.Clear();
                syncLockInfo.Locker.Release();

                if (currentDownloadedBackOfficeInventories.Count > 0) {
                    mvxLog.Trace("Task syncTodb {0}, {1} to sync", Task.CurrentId, currentDownloadedBackOfficeInventories.Count);

                    List<BackOfficeInventory> toBeSaved = new List<BackOfficeInventory>();
                    List<BackOfficeInventory> toBeDeleted = new List<BackOfficeInventory>();
                    List<BackOfficeInventoryPart> partsToDel = new List<BackOfficeInventoryPart>();

                    Stopwatch sw = new Stopwatch();
                    sw.Start();

                    foreach (BackOfficeInventory item in currentDownloadedBackOfficeInventories) {
                        BackOfficeInventory inventory = null;

                        if (dbBackOfficeInventoriesList.ContainsKey(item.Id))
                            inventory = dbBackOfficeInventoriesList[item.Id];

                        if (inventory == null)
                            toBeSaved.Add(item);
                        else
                            SyncOneBackOfficeInventory(inventory, item, toBeSaved, partsToDel);
                        inventory = null;
                    }

                    sw.Stop();
                    mvxLog.Trace("Took {0} ms to sync BackOfficeInventory and child", sw.ElapsedMilliseconds);

                    // Each batch gets its own transaction. toBeDeleted stays empty here, because
                    // deletions are decided by the caller after both tasks end.
                    await SaveSyncResult(toBeSaved, toBeDeleted, partsToDel);
                } else if (lastTurn) {
                    continueWhile = false;
                    lastTurn = false;
                } else {
                    // Waits up to one second for the producer's signal. If it arrives, lastTurn
                    // makes the loop drain once more before stopping, so items added just before
                    // the signal are not lost.
                    lastTurn = syncLockInfo.ResetEvent.Wait(TimeSpan.FromSeconds(1));
                }
            } while (continueWhile || lastTurn);

            mvxLog.Trace("Task syncTodb {0}, continueWhile is true", Task.CurrentId);

            return dbBackOfficeInventoriesList;
        }

        public async Task DeleteInventoryReportPartAsync(string inventoryReportPartId)
        {
            // An empty string is rejected the same way as null.
            if (string.IsNullOrEmpty(inventoryReportPartId))
                throw new ArgumentNullException(nameof(inventoryReportPartId));

            await db.DeleteInventoryReportPart(inventoryReportPartId);
        }

        public IList<ObjectId> GetAllBackOfficeInventoriesId(bool inError, bool toSync, string searchText)
        {
            return db.GetAllBackOfficeInventoriesId(inError, toSync, searchText);
        }

        public InventoryLine GetBackOfficeInventoryLine(string id)
        {
            return db.GetBackOfficeInventoryLine(id);
        }

        public int GetBackOfficeInventoryToSyncCount()
        {
            return db.GetBackOfficeInventoryToSyncCount();
        }

        public async Task<BackOfficeInventory> GetBackOfficeInventoryWithChilds(string id)
        {
            return await db.GetBackOfficeInventoryWithChilds(id);
        }

        public async Task<BackOfficeInventory> GetBackOfficeInventoryWithReport(string id)
        {
            return await db.GetBackOfficeInventoryWithReport(id);
        }

        public InventoryPartLine GetInventoryPartLine(string inventoryPartId)
        {
            return db.GetInventoryPartLine(inventoryPartId);
        }

        public async Task<InventoryReport> GetInventoryReportWithChilds(string id)
        {
            return await db.GetInventoryReportWithChilds(id);
        }

        public async Task<IList<ObjectId>> GetPartsToReadIds(string inventoryId, string searchText)
        {
            // Empty ids are rejected as ArgumentNullException before the query is made.
            if (string.IsNullOrEmpty(inventoryId))
                throw new ArgumentNullException(nameof(inventoryId));

            return await db.GetBackOfficeInventoryPartsToReadIds(inventoryId, searchText);
        }

        public async Task<IList<ObjectId>> GetReadPartsIds(string inventoryId, string searchText)
        {
            if (string.IsNullOrEmpty(inventoryId))
                throw new ArgumentNullException(nameof(inventoryId));

            return await db.GetBackOfficeInventoryReadPartsIds(inventoryId, searchText);
        }

        public bool InventoryHasModifiedParts(string backOfficeInventoryId)
        {
            if (string.IsNullOrEmpty(backOfficeInventoryId))
                throw new ArgumentNullException(nameof(backOfficeInventoryId));

            return db.InventoryHasModifiedParts(backOfficeInventoryId);
        }

        public async Task UpdateInventoryPart(BackOfficeInventory inventory, string inventoryPartId, string inventoryReportPartId, decimal? newValue)
        {
            // A report is required, because a new report part takes its report reference from
            // inventory.Report.Id.
            if (inventory == null || inventory.Report == null)
                throw new ArgumentNullException(nameof(inventory), "inventory or its report is null");

            if (string.IsNullOrEmpty(inventoryPartId))
                throw new ArgumentNullException(nameof(inventoryPartId));

            // A null report-part id becomes empty, which skips the lookup below and leaves
            // reportPart null.
            inventoryReportPartId = inventoryReportPartId ?? string.Empty;

            BackOfficeInventoryPart boPart = await db.GetItemAsync<BackOfficeInventoryPart>(inventoryPartId);

            // The inventory part is needed for its ReadingQuantity, which is the reference value
            // for comparison.
            if (boPart == null)
                throw new GMException("Can't load the BackOfficeInventoryPart");

            InventoryReportPart reportPart = null;

            if (!string.IsNullOrEmpty(inventoryReportPartId))
                reportPart = await db.GetItemWhereAsync<InventoryReportPart>(x => x.Id == inventoryReportPartId);

            bool createOrUpdateReport = false;
            bool deleteReport = false;

            // A report part is deleted when the entered value matches the part's own reading, and
            // saved when it differs. With ReadingQuantity 5, entering 5 deletes the report part
            // and entering 7 saves 7. A null entry deletes when the part has no reading too, and
            // otherwise saves a null reading.
            if (!newValue.HasValue) {
                if (!boPart.ReadingQuantity.HasValue)
                    deleteReport = true;
                else
                    createOrUpdateReport = true;
            } else {
                if (boPart.ReadingQuantity.HasValue && boPart.ReadingQuantity.Value == newValue.Value)
                    deleteReport = true;
                else
                    createOrUpdateReport = true;
            }

            if (createOrUpdateReport) {
                // A new report part reuses the inventory part's id as its own id and is linked to
                // the inventory's report.
                if (reportPart == null)
                    reportPart = new InventoryReportPart {
                        Id = inventoryPartId,
                        ReadingQuantity = newValue,
                        ReadingDate = cultureAndGlobalizationService.GetDateTimeOffsetNow(),
                        RefInventoryReport = inventory.Report.Id
                    };
                else {
                    reportPart.ReadingQuantity = newValue;
                    reportPart.ReadingDate = cultureAndGlobalizationService.GetDateTimeOffsetNow();
                }

                await db.SaveItemAsync(reportPart);
            } else if (deleteReport && reportPart != null) {
                await db.DeleteItemAsync(reportPart);
            }
        }
    }
}
