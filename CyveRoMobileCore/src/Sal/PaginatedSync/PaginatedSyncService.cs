/*
 * Downloads a collection of back-office entities page by page and merges them into local storage,
 * either as a delta (items changed since the last sync plus a list of deleted ids) or as a
 * complete resync that also deletes local items the server no longer returns. SyncItems is the
 * entry point: it takes a single-slot semaphore without waiting, picks the mode from CanSyncDiff
 * and the stored last sync date, and records the new sync date only after the chosen path
 * finishes. In complete mode a download loop and a database-merge loop run at the same time and
 * share a SyncLockInfo: the downloader appends each page to its buffer under its lock and sets its
 * event when done, while the merger drains the buffer in batches. Subclasses supply the URLs, page
 * size and local reads and saves, and progress goes out as messenger messages and, optionally, to
 * a progress view on the main thread.
 */
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common;
using DMA.Common.Errors;
using DMA.Common.Interfaces;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync
{
    /// <summary>
    /// TItem must expose an Id, which serves as the key for every match between server and local
    /// items, and TSyncResult is created fresh for each merge batch through its parameterless
    /// constructor.
    /// </summary>
    public abstract class PaginatedSyncService<TItem, TSyncResult> : IPaginatedSyncService<TItem, TSyncResult>, IDisposable
        where TItem : class, IBusinessEntity, IDeltaSyncItem, new()
        where TSyncResult : ISyncItemResult<TItem>, new()
    {
        private readonly IBackOfficeComFactory backOfficeComFactory;
        private readonly IBackOfficeComparisonService<TItem> backOfficeComparison;
        private readonly IDeltaSyncService<TItem> deltaSyncService;
        private readonly ISyncWithChildsService<TItem, TSyncResult> syncService;
        /// <summary>
        /// Assigned at the start of each SyncItems run and used for the page downloads; the item
        /// count request gets its own service from the factory instead.
        /// </summary>
        private IBackOfficeComService boComService;

        protected PaginatedSyncService(IDeltaSyncService<TItem> deltaSyncService, IBackOfficeComparisonService<TItem> backOfficeComparison,
            ISyncWithChildsService<TItem, TSyncResult> syncService, IBackOfficeComFactory backOfficeComFactory, IProgressView progressView, IMvxLogProvider mvxLogProvider,
            IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher, IMvxMessenger mvxMessenger)
        {
            this.deltaSyncService = deltaSyncService;
            this.backOfficeComparison = backOfficeComparison;
            this.syncService = syncService;
            this.backOfficeComFactory = backOfficeComFactory;
            ProgressView = progressView;
            // The log is named after the concrete subclass, so each synced item type logs under
            // its own name.
            MvxLog = mvxLogProvider.GetLogFor(GetType().Name);
            MainThreadDispatcher = mvxMainThreadAsyncDispatcher;
            MvxMessenger = mvxMessenger;
        }

        #region Properties

        /// <summary>
        /// Cleared again whenever a download loop ends, whether it succeeds or fails.
        /// </summary>
        public bool IsPaused { get => paused; }

        /// <summary>
        /// Set only by the overload that takes a ticket, and it keeps that value across later calls
        /// that pass none.
        /// </summary>
        public Guid Ticket { get; private set; }

        protected string ItemTypeName { get => typeof(TItem).Name; }

        protected IMvxMainThreadAsyncDispatcher MainThreadDispatcher { get; private set; }

        protected IMvxLog MvxLog { get; private set; }

        protected IMvxMessenger MvxMessenger { get; private set; }

        protected IProgressView ProgressView { get; private set; }

        #endregion Properties

        #region Instance methods

        /// <summary>
        /// Sets the flag first so the download loop starts no new page, then waits for the page
        /// already in flight and for merge batches. GetTask polls up to five times, 50 ms apart, so
        /// when no download is running this step alone takes about 250 ms before it gets null.
        /// </summary>
        public async Task Pause()
        {
            paused = true;
            MvxLog.Debug("Enter in pause {0}", Task.CurrentId);

            var downloadingTaskCurrent = await GetTask(() => downloadingTask);
            if (downloadingTaskCurrent != null)
            {
                MvxLog.Debug("will wait downloading task for pause {0} - {1}", downloadingTaskCurrent.Status.ToString(),
                    downloadingTaskCurrent.Id);
                await downloadingTaskCurrent;
                MvxLog.Debug("DONE downloading task for pause {0} - {1}", downloadingTaskCurrent.Status.ToString(),
                    downloadingTaskCurrent.Id);
            }
            else
            {
                MvxLog.Debug("null downloading task for pause");
            }

            // The merge loop creates a new syncToDbTask on every turn, so one snapshot is not
            // enough; each of the five passes awaits whichever batch is current, and a pass that
            // finds none costs about 250 ms in GetTask.
            for (var i = 0; i < 5; i++)
            {
                var syncToDbTaskCurrent = await GetTask(() => syncToDbTask);
                if (syncToDbTaskCurrent != null)
                {
                    MvxLog.Debug("will wait syncToDbTaskCurrent for pause {0} - {1}", syncToDbTaskCurrent.Status.ToString(),
                        syncToDbTaskCurrent.Id);
                    await syncToDbTaskCurrent;
                    MvxLog.Debug("DONE syncToDbTaskCurrent for pause {0} - {1}", syncToDbTaskCurrent.Status.ToString(),
                        syncToDbTaskCurrent.Id);
                }
                else
                {
                    MvxLog.Debug("null syncToDbTaskCurrent for pause");
                }
            }

            MvxLog.Debug("exit of pause");
        }

        /// <summary>
        /// The download loop checks the flag only every half second while paused, so downloading
        /// can resume up to 0.5 s after this call.
        /// </summary>
        public void Restart()
        {
            paused = false;
        }

        /// <summary>
        /// Only updates the message of a view that is already showing; it never opens one.
        /// </summary>
        public virtual void ShowNewProgressView(string message)
        {
            if (ProgressView.IsShowingProgressView())
            {
                ProgressView.ShowProgressView(message);
            }
        }

        /// <summary>
        /// DisplayProgress is stored through the subclass property and stays set for later calls
        /// that do not pass it.
        /// </summary>
        public async Task SyncItems(bool isDisplayProgress, CancellationToken cancellationToken)
        {
            DisplayProgress = isDisplayProgress;
            await SyncItems(cancellationToken);
        }

        public async Task SyncItems(Guid treatmentTicket, CancellationToken cancellationToken)
        {
            Ticket = treatmentTicket;
            await SyncItems(cancellationToken);
        }

        public async Task SyncItems(CancellationToken cancellationToken)
        {
            // A timeout of zero makes a concurrent call return at once: it logs a warning and
            // completes normally, so the caller cannot tell a skipped sync from one that ran.
            if (await semaphoreSlimSync.WaitAsync(0))
            {
                OnSyncStart();
                try
                {
                    boComService = backOfficeComFactory.GetBOComService();
                    // The date is taken before any download, passed to the URLs as the
                    // not-modified-after bound, and stored only after success, so a failed run is
                    // retried from the previous date.
                    var startSyncDate = await deltaSyncService.InitSyncDate();
                    // A last sync date equal to this value counts as never synced and forces a
                    // complete sync even when the subclass allows deltas.
                    if (CanSyncDiff && deltaSyncService.LastSyncDate != DateTime.MinValue.ToUniversalTime())
                        await SyncItemsDiff(startSyncDate, cancellationToken);
                    else
                        await SyncItemsComplete(startSyncDate, cancellationToken);
                    deltaSyncService.LastSyncDate = startSyncDate;

                    OnSyncEnd();
                }
                catch (Exception ex)
                {
                    // Any exception, of whatever kind, raised after cancellation was requested is
                    // replaced by a GMException typed as a network request timeout; otherwise the
                    // error is logged, an error end message is published and the original
                    // exception is rethrown.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        MvxLog.ErrorException("During SyncItems " + ex.Message, ex);
                        OnSyncEndWithError();
                        throw;
                    }
                    else
                    {
                        GmSimpleError error = new GmSimpleError()
                        {
                            Message = "Canceled by the scheduler",
                            ErrorType = GmErrorType.Network,
                            ErrorSubtype = GmErrorSubtype.RequestTimeout
                        };
                        OnSyncEndBySchedulerCancelWork();
                        throw new GMException(error);
                    }
                }
                finally
                {
                    // Released on every path so that a failed or cancelled run does not block
                    // later syncs.
                    semaphoreSlimSync.Release();
                }
            }
            else
            {
                MvxLog.Warn("Can't get semaphore to sync ");
            }
        }

        /// <summary>
        /// Published only on success; the failure paths publish their own end message carrying a
        /// SendResult.
        /// </summary>
        protected virtual void OnSyncEnd()
        {
            MvxMessenger.Publish(new PaginatedSyncEndMessage(this));
        }

        protected virtual void OnSyncEndBySchedulerCancelWork()
        {
            MvxMessenger.Publish(new PaginatedSyncEndMessage(this)
            {
                SendRes = new SendResult()
                {
                    IsNetworkError = true,
                    MessageToDisplay = "Canceled by the scheduler"
                }
            });
        }

        protected virtual void OnSyncEndWithError()
        {
            MvxMessenger.Publish(new PaginatedSyncEndMessage(this)
            {
                SendRes = new SendResult()
                {
                    IsUnknownError = true
                }
            });
        }

        /// <summary>
        /// Sent only after the semaphore is taken, so a skipped sync publishes no start or end
        /// message.
        /// </summary>
        protected virtual void OnSyncStart()
        {
            MvxMessenger.Publish(new PaginatedSyncStartMessage(this));
        }

        #endregion Instance methods

        #region Private Instance Methods

        private async Task<int> GetItemCount(DateTime notModifiedAfterDate, CancellationToken cancellationToken)
        {
            // Make first count request
            var url = GetItemCountUrl(notModifiedAfterDate);
            var count = await backOfficeComFactory.GetBOComService().GetItemAsync<int>(url, cancellationToken);

            return count;
        }

        /// <summary>
        /// Holds the page request in flight so Pause can await it; it is reset to null between
        /// pages.
        /// </summary>
        private Task<ResultGetItem<TItem>> downloadingTask = null;

        /// <summary>
        /// Fetches one page, where start is the item offset and count the number of items. A null
        /// response or null lists are replaced by empty ones so callers can append without checks.
        /// </summary>
        private async Task<ResultGetItem<TItem>> GetItemsOnline(int start, int count, DateTime notModifiedAfterDate,
            CancellationToken cancellationToken)
        {
            MvxLog.Trace("Starting to download Items: start {0}, count {1}", start, count);
            Stopwatch sw = new Stopwatch();
            sw.Start();

            var url = GetItemUrl(notModifiedAfterDate, start, count);
            var res = await boComService.GetItemAsync<ResultGetItem<TItem>>(url, cancellationToken);

            sw.Stop();
            MvxLog.Trace("Took {0} ms to Download {1} Items, {2} Deleted ", sw.ElapsedMilliseconds, res?.BackOfficeItems?.Count(),
                res?.DeletedItems?.Count());

            if (res == null) res = new ResultGetItem<TItem>();
            if (res.DeletedItems == null) res.DeletedItems = new List<string>();
            if (res.BackOfficeItems == null) res.BackOfficeItems = new List<TItem>();

            return res;
        }

        private bool paused = false;

        /// <summary>
        /// When Paginated is false no count request is made and count stays 1, so the loop runs
        /// once and asks for offset 0 with a size of 1, leaving the URL to decide what that
        /// returns.
        /// </summary>
        private async Task<ResultGetItem<TItem>> GetItemsOnline(DateTime startSyncDate, SyncLockInfo<TItem> syncLockInfo,
            CancellationToken cancellationToken)
        {
            var eventSet = false;
            try
            {
                var count = 1;
                if (Paginated)
                {
                    // Make first count request
                    count = await GetItemCount(startSyncDate, cancellationToken);

                    MvxLog.Trace("Begin download a total of {0} items", count);
                }

                // Utilisation du flag Paginate pour savoir si on peut avoir le total dinamique
                MvxMessenger.Publish(new PaginatedSyncProgressMessage(this)
                {
                    Count = 0,
                    Max = count
                });

                if (DisplayProgress)
                {
                    await MainThreadDispatcher.ExecuteOnMainThreadAsync(() =>
                    {
                        if (ProgressView.IsShowingProgressView())
                            ProgressView.ShowDeterminateProgressView(count);
                    }, true);
                }

                // To receive changes did by others
                List<string> deletedItems = new List<string>();
                List<TItem> items = new List<TItem>();

                int page = 0;
                // Example with count 250 and PageSize 100: pages 0, 1 and 2 request 100, 100 and
                // 50 items, progress reports 100, 200 and 250, and the loop stops when page times
                // 100 reaches 300. PageSize must be positive, since with 0 the condition never
                // changes for a positive count.
                while (page * PageSize < count)
                {
                    if (!paused)
                    {
                        // Trims the last page so the request never asks for more than the
                        // remaining items.
                        var realCount = Math.Min(PageSize, count - page * PageSize);
                        downloadingTask = GetItemsOnline(page * PageSize, realCount, startSyncDate, cancellationToken);

                        // The page number is not advanced while paused, so a pause skips no page
                        // and repeats none.
                        var result = await downloadingTask;
                        downloadingTask = null;

                        if (DisplayProgress)
                        {
                            await MainThreadDispatcher.ExecuteOnMainThreadAsync(() =>
                            {
                                if (ProgressView.IsShowingProgressView())
                                    ProgressView.UpdateValue(Math.Min((page + 1) * PageSize, count));
                            }, true);
                        }

                        if (result != null)
                        {
                            if (result.DeletedItems != null)
                                deletedItems.AddRange(result.DeletedItems);
                            if (result.BackOfficeItems != null)
                            {
                                items.AddRange(result.BackOfficeItems);
                                // Items go both to the full list, returned for deletion detection,
                                // and to the shared buffer for the concurrent merger; the lock
                                // keeps this append from interleaving with the merger's copy and
                                // clear.
                                if (syncLockInfo != null)
                                {
                                    await syncLockInfo.Locker.WaitAsync();
                                    syncLockInfo.DownloadedItems.AddRange(result.BackOfficeItems);
                                    syncLockInfo.Locker.Release();
                                }
                            }
                        }

                        page++;

                        // This is the right way: add count in the loop otherwise add only at the end of the download
                        MvxMessenger.Publish(new PaginatedSyncProgressMessage(this)
                        {
                            Count = Math.Min(count, page * PageSize),
                            Max = count
                        });
                    }
                    else
                    {
                        MvxLog.Debug("Paginated service in pause.");
                        // The delay observes the token, so cancelling during a pause ends the loop
                        // with a cancellation exception.
                        await Task.Delay(TimeSpan.FromSeconds(0.5), cancellationToken);
                    }
                }

                MvxLog.Trace("End to download all");

                // Signals the merger that no more items will arrive; the finally block sets it too
                // when an exception skips this line, so the merger's wait always ends.
                if (syncLockInfo != null)
                {
                    eventSet = true;
                    syncLockInfo.ResetEvent.Set();
                }

                return new ResultGetItem<TItem>()
                {
                    BackOfficeItems = items,
                    DeletedItems = deletedItems
                };
            }
            finally
            {
                // Leaving the loop by any path ends a pause.
                paused = false;

                if (syncLockInfo != null && !eventSet)
                    syncLockInfo.ResetEvent.Set();
            }
        }

        /// <summary>
        /// Calls the getter up to five times, 50 ms apart, returning the first non-null task or
        /// null after the last try.
        /// </summary>
        private async Task<Task> GetTask(Func<Task> getTask)
        {
            Task task = null;
            var i = 0;
            var max = 5;

            while (i < max && task == null)
            {
                task = getTask();

                if (task == null)
                {
                    MvxLog.Debug("get task failed {0}", i);
                    await Task.Delay(50);
                }
                else
                {
                    MvxLog.Debug("get task success");
                }

                i++;
            }

            return task;
        }

        /// <summary>
        /// Runs the download and the merge on the thread pool at the same time and waits for both;
        /// the merger stops only after the download has set the event.
        /// </summary>
        private async Task SyncItemsComplete(DateTime startSyncDate, CancellationToken cancellationToken)
        {
            using (var syncLockInfo = new SyncLockInfo<TItem>())
            {
                ResultGetItem<TItem> newItems = null;
                IDictionary<string, TItem> dbItemList = null;

                var toBeDeletedTotal = new List<string>();

                await Task.WhenAll(Task.Run(async () =>
                {
                    newItems = await GetItemsOnline(startSyncDate, syncLockInfo, cancellationToken);
                }), Task.Run(async () =>
                {
                    dbItemList = await SyncToDatabase(syncLockInfo);
                }));

                // Duplicate ids across pages are removed before ToDictionary, which would
                // otherwise throw on a repeated key.
                var newItemsDict = newItems.BackOfficeItems?.Distinct(new TItemComparer()).ToDictionary(x => x.Id);

                // dbItemList is the snapshot loaded before merging, so items first saved during
                // this run are not candidates; any snapshot item whose Id the server did not
                // return is deleted.
                foreach (var origItem in dbItemList.Values)
                {
                    bool newItemExist = newItemsDict.ContainsKey(origItem.Id);
                    if (!newItemExist) toBeDeletedTotal.Add(origItem.Id);
                }

                if (toBeDeletedTotal.Count > 0)
                {
                    MvxLog.Trace("Will delete {0} {1}", toBeDeletedTotal.Count, ItemTypeName);
                    await DeleteItems(toBeDeletedTotal);
                }
            }
        }

        /// <summary>
        /// Downloads every page first with no shared buffer, then loads each item's local copy one
        /// at a time. New items are saved as is, changed ones are merged into the local copy and
        /// saved only when SyncBaseProperties returns true, and the server's deleted ids are added
        /// before a single save.
        /// </summary>
        private async Task SyncItemsDiff(DateTime startSyncDate, CancellationToken cancellationToken)
        {
            ResultGetItem<TItem> newItems = await GetItemsOnline(startSyncDate, null, cancellationToken);

            TSyncResult syncResult = new TSyncResult();

            Stopwatch sw = new Stopwatch();
            sw.Start();

            foreach (var newItem in newItems?.BackOfficeItems)
            {
                var origItem = await GetItemWithChilds(newItem.Id);
                if (origItem == null)
                {
                    syncResult.ToSave.Add(newItem);
                }
                else if (!backOfficeComparison.IsEqual(origItem, newItem))
                {
                    if (syncService.SyncBaseProperties(newItem, origItem, syncResult))
                        syncResult.ToSave.Add(origItem);
                }
            }

            if (newItems.DeletedItems != null)
            {
                syncResult.ToDelete.AddRange(newItems.DeletedItems);
            }

            sw.Stop();
            MvxLog.Trace("Took {0} ms to sync items and child", sw.ElapsedMilliseconds);

            await SaveSyncResult(syncResult);
        }

        /// <summary>
        /// Drains the shared buffer in batches until the download ends and one more empty turn
        /// confirms nothing is left.
        /// </summary>
        private async Task<IDictionary<string, TItem>> SyncToDatabase(SyncLockInfo<TItem> syncLockInfo)
        {
            MvxLog.Trace("Begin to load Items from DB");

            var dbItemsList = await GetItemsWithChilds();

            MvxLog.Trace("Load Items from DB ended");

            var continueWhile = true;
            var lastTurn = false;
            // Each turn copies and clears the buffer under the lock. With items it merges and
            // saves them; empty and not yet on the last turn, it waits up to 100 ms for the
            // download event, and a set event starts the last turn. On the last turn a non-empty
            // buffer is processed and the turn repeats, so items appended just before the event
            // was set are not lost.
            while (continueWhile || lastTurn)
            {
                // Stored in a field so Pause can await the batch being saved.
                syncToDbTask = Task.Run(async () =>
                {
                    await syncLockInfo.Locker.WaitAsync();
                    var currentDownloadedItems = new List<TItem>(syncLockInfo.DownloadedItems);
                    syncLockInfo.DownloadedItems.Clear();
                    syncLockInfo.Locker.Release();

                    if (currentDownloadedItems.Count > 0)
                    {
                        MvxLog.Trace("Task syncTodb {0}, {1} to sync", Task.CurrentId, currentDownloadedItems.Count);

                        TSyncResult syncResult = new TSyncResult();

                        Stopwatch sw = new Stopwatch();
                        sw.Start();

                        foreach (var newItem in currentDownloadedItems)
                        {
                            TItem origItem = null;
                            // Matching uses the dictionary loaded once at the start, so each item
                            // is compared with its state before this sync.
                            if (dbItemsList.ContainsKey(newItem.Id)) origItem = dbItemsList[newItem.Id];

                            if (origItem == null) syncResult.ToSave.Add(newItem);
                            else if (!backOfficeComparison.IsEqual(origItem, newItem))
                            {
                                if (syncService.SyncBaseProperties(newItem, origItem, syncResult)) syncResult.ToSave.Add(origItem);
                            }
                        }

                        sw.Stop();
                        MvxLog.Trace("Took {0} ms to sync items and child", sw.ElapsedMilliseconds);

                        await SaveSyncResult(syncResult);
                    }
                    else if (lastTurn)
                    {
                        continueWhile = false;
                        lastTurn = false;
                    }
                    else
                    {
                        // Blocks a pool thread for up to 100 ms and returns true only once the
                        // downloader has set the event.
                        lastTurn = syncLockInfo.ResetEvent.Wait(100);
                    }
                });

                await syncToDbTask;
                syncToDbTask = null;
            }

            MvxLog.Trace("Task syncTodb {0}, continueWhile is true", Task.CurrentId);

            return dbItemsList;
        }

        private Task syncToDbTask = null;

        #endregion Private Instance Methods

        #region Abstract methods

        protected abstract bool CanSyncDiff { get; }

        /// <summary>
        /// Receives the ids of local items that a complete sync did not find on the server.
        /// </summary>
        protected abstract Task DeleteItems(IList<string> ids);

        protected abstract Uri GetItemCountUrl(DateTime notModifiedAfterDate);

        /// <summary>
        /// Must return the dictionary keyed by item Id, since the merge and the deletion check look
        /// items up by newItem.Id and origItem.Id.
        /// </summary>
        protected abstract Task<IDictionary<string, TItem>> GetItemsWithChilds();

        /// <summary>
        /// start is an item offset and count the number of items wanted, as computed in the
        /// download loop.
        /// </summary>
        protected abstract Uri GetItemUrl(DateTime notModifiedAfterDate, int start, int count);

        protected abstract Task<TItem> GetItemWithChilds(string id);

        protected abstract bool DisplayProgress { get; set; }
        protected abstract bool Paginated { get; }
        protected abstract int PageSize { get; }

        protected abstract Task SaveSyncResult(TSyncResult syncItemResult);

        #endregion Abstract methods

        #region Private fields

        /// <summary>
        /// One slot, so at most one SyncItems run per instance at a time.
        /// </summary>
        private SemaphoreSlim semaphoreSlimSync = new SemaphoreSlim(1);

        #endregion Private fields

        #region IDisposable Support

        private bool disposedValue = false;

        ~PaginatedSyncService()
        {
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the semaphore is released, and only when called from Dispose; the finalizer path
        /// just marks the object as disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (semaphoreSlimSync != null)
                    {
                        semaphoreSlimSync.Dispose();
                        semaphoreSlimSync = null;
                    }
                }

                disposedValue = true;
            }
        }

        #endregion IDisposable Support

        #region Private class

        /// <summary>
        /// Compares items by Id only and is used to drop duplicate server items before building the
        /// Id dictionary.
        /// </summary>
        private class TItemComparer : IEqualityComparer<TItem>
        {
            public bool Equals(TItem x, TItem y)
            {
                return x.Id.Equals(y.Id);
            }

            public int GetHashCode(TItem tItem)
            {
                // A null item or a null Id hashes to 0 instead of throwing.
                if (Object.ReferenceEquals(tItem, null)) return 0;
                return tItem.Id == null ? 0 : tItem.Id.GetHashCode();
            }
        }

        #endregion Private class
    }
}
