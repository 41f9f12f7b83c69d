/*
 * Runs queued IAsyncWork items one at a time, first in first out, except that a work whose IsSend
 * is true is put at the head of a non-empty queue. RequestSync builds a work through the factory
 * and returns its Ticket at once. It queues the work on a background task, dropping it if a
 * waiting work has the same type and ObjectId, and then starts the drain loop if the state is
 * Running. The drain loop sets currentWork, awaits it and disposes it. Pausing, cancelling and
 * restarting act on that same currentWork. A GMException raised by a work can empty the whole
 * queue.
 */
using DMA.Common.Errors;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.Scheduler
{
    public class SchedulerService : ISchedulerService
    {
        #region Members

        /// <summary>
        /// Holds only waiting works; a work is dequeued before it runs, so the running one lives in
        /// currentWork instead.
        /// </summary>
        protected readonly ConcurrentQueue<IAsyncWork> concurrentQueue;

        // Used to check and update status of the current work
        private SemaphoreSlim semaphoreForCurrentWork = new SemaphoreSlim(1, 1);

        // Used to run the queue one work at a time
        private SemaphoreSlim semaphoreForExecution = new SemaphoreSlim(1, 1);

        // Used to reorganize queue and add work
        private SemaphoreSlim semaphoreForRequestSync = new SemaphoreSlim(1, 1);

        private bool disposedValue = false;

        private const string LogHeader = "DMA_LOG - SchedulerService : ";

        private readonly IAsyncWorkFactoryService asyncWorkFactoryService;
        private readonly ILogsService logsService;
        private readonly IMvxMessenger mvxMessenger;
        private readonly ICheckAuthService checkAuthService;
        /// <summary>
        /// Set by ExecSync on dequeue and cleared to null after disposal. It is left set when a
        /// pause stops the drain loop, which is how RestartScheduler finds it.
        /// </summary>
        private IAsyncWork currentWork;

        #endregion Members

        public SchedulerService(IAsyncWorkFactoryService asyncWorkFactoryService, ILogsService logsService, IMvxMessenger mvxMessenger, ICheckAuthService checkAuthService)
        {
            this.asyncWorkFactoryService = asyncWorkFactoryService;
            this.logsService = logsService;
            this.mvxMessenger = mvxMessenger;
            this.checkAuthService = checkAuthService;
            concurrentQueue = new ConcurrentQueue<IAsyncWork>();
        }

        #region Public Interface

        public SchedulerRunningState RunningState { get; private set; }

        /// <summary>
        /// The state is set before pausing, so when the current work returns, ExecSync sees a
        /// non-Running state and exits without disposing it.
        /// </summary>
        public async Task PauseScheduler(bool pausedByUser)
        {
            RunningState = pausedByUser ? SchedulerRunningState.PausedByUser : SchedulerRunningState.PausedBySystem;
            await PauseOrCancelCurrentWork();
            Log("Scheduler paused");
        }

        public void RequestCancelSync(AsyncWorkType asyncWorkType, string callerName = null)
        {
            // The match is a substring test of the running work's class name against the enum
            // member's name. Only the running work is affected; queued works of that type stay
            // queued.
            if (currentWork != null && currentWork.GetType().Name.Contains(asyncWorkType.ToString()))
            {
                // Fire-and-forget with isForceCancel true, so even a pausable work is cancelled
                // rather than paused.
                _ = PauseOrCancelCurrentWork(true);
            }
        }

        public Guid RequestSync(AsyncWorkType syncType, string objectId = default, string callerName = default)
        {
            // False keeps this line in the debug log only, without publishing a
            // SchedulerLogMessage.
            Log($"RequestSync for {syncType}", false);

            IAsyncWork newWork = InstanciateWork(syncType, objectId, callerName);
            _ = Task.Run(() => RequestSync(newWork));
            // The ticket is returned before the duplicate check runs, so a caller may later get a
            // NotAddedToSchedulerQueueMessage carrying this ticket.
            return newWork.Ticket;
        }

        public async Task RestartScheduler()
        {
            if (currentWork != null)
            {
                // A paused work resumes through Restart, which is not awaited. A work left in
                // place without being paused is run again from the start and then disposed.
                if (currentWork.IsPaused)
                {
                    Log($"Restart {currentWork.GetType().Name}");
                    currentWork.Restart();
                }
                else
                {
                    Log($"Restart scheduler");
                    await DoCurrentWork();
                    await LogAndDisposeCurrentWorkExecution();
                }
            }

            RunningState = SchedulerRunningState.Running;
            Log("Scheduler restarted");

            // Draining resumes only after the state is Running, because the loop condition checks
            // it on every pass.
            await ExecSync();
        }

        #endregion

        #region Protected / Private

        protected async Task ExecSync()
        {
            try
            {
                // Only one drain loop runs at a time. A second caller waits here and, once let in,
                // drains whatever is still queued.
                await semaphoreForExecution.WaitAsync();
                Log("Queue async Execution Start");

                while (!concurrentQueue.IsEmpty && RunningState == SchedulerRunningState.Running)
                {
                    IAsyncWork work;
                    bool isDequeueSuccess = concurrentQueue.TryDequeue(out work);
                    Log($"Work Dequeued");
                    currentWork = work;

                    if (isDequeueSuccess)
                    {
                        Log($"Start exec for " + currentWork.GetType().Name);
                        await DoCurrentWork();
                        // The work is neither disposed nor cleared here, so RestartScheduler can
                        // resume or rerun it; the finally block still releases the execution
                        // semaphore.
                        if (RunningState != SchedulerRunningState.Running)
                            return;
                        await LogAndDisposeCurrentWorkExecution();
                    }
                    else Log("Work Dequeue failed");
                    work = null;
                }
                Log("Queue async Execution End");
            }
            finally
            {
                semaphoreForExecution.Release();
            }
        }
        /// <summary>
        /// Disposes every waiting work; the work in currentWork is not touched.
        /// </summary>
        private void ClearQueue()
        {
            while (!concurrentQueue.IsEmpty)
            {
                concurrentQueue.TryDequeue(out IAsyncWork logs);
                logs.Dispose();
            }
        }
        /// <summary>
        /// Only GMException is handled here; any other exception type reaches the caller.
        /// </summary>
        private async Task DoCurrentWork()
        {
            try
            {
                await currentWork.DoAsyncWork();
            }
            catch (GMException gmex)
            {
                await HandleGMException(gmex);
            }
        }

        private IAsyncWork InstanciateWork(AsyncWorkType syncType, string objectId = null, string caller = null)
        {
            return asyncWorkFactoryService.GetAsyncWork(syncType, objectId, caller);
        }

        private bool IsNewWorkHasPriority(IAsyncWork newWork)
        {
            // Priority depends solely on IsSend; no other property orders the queue.
            return newWork.IsSend;
        }
        private void Log(string message, bool isWithMessage = true)
        {
            logsService.LogDebug(LogHeader + message);
            if(isWithMessage) mvxMessenger.Publish(new SchedulerLogMessage(this, message));
        }

        /// <summary>
        /// The work is disposed first, then cleared under semaphoreForCurrentWork, so a pause or
        /// cancel holding that semaphore finishes before currentWork becomes null.
        /// </summary>
        private async Task LogAndDisposeCurrentWorkExecution()
        {
            string currentWorkName = currentWork.GetType().Name;
            if (!currentWork.ExceptionDuringAsyncWork)
                Log($"Exec done for {currentWorkName}");
            Log($"Dispose {currentWorkName}");
            currentWork.Dispose();

            try
            {
                await semaphoreForCurrentWork.WaitAsync();
                currentWork = null;
            }
            finally
            { semaphoreForCurrentWork.Release(); }
        }

        /// <summary>
        /// The semaphore is held across the awaited Pause, so the work cannot be cleared while it
        /// is pausing. With isForceCancel set, even a pausable work is cancelled.
        /// </summary>
        private async Task PauseOrCancelCurrentWork(bool isForceCancel = false)
        {
            try
            {
                await semaphoreForCurrentWork.WaitAsync();

                if (currentWork != null)
                {
                    string currentWorkName = currentWork.GetType().Name;
                    if (currentWork.IsPausable() && !isForceCancel)
                    {
                        Log($"Pause {currentWorkName}");
                        await currentWork.Pause();
                    }
                    else
                    {
                        Log($"Cancel {currentWorkName}");
                        currentWork.Cancel();
                    }
                }
            }
            finally
            {
                semaphoreForCurrentWork.Release();
            }
        }

        private void ReorganizeQueue(IAsyncWork newWork)
        {
            // The rebuild runs under semaphoreForRequestSync, so two requests never interleave
            // their reorders. Each old work is dequeued here, so one the drain loop takes at the
            // same moment is not queued again.
            var oldWorks = new List<IAsyncWork>();
            while (concurrentQueue.TryDequeue(out IAsyncWork oldWork))
                oldWorks.Add(oldWork);

            // Example: queue A, B plus priority work S gives S, A, B, keeping the old order behind
            // S.
            concurrentQueue.Enqueue(newWork);

            foreach (IAsyncWork work in oldWorks)
                concurrentQueue.Enqueue(work);
        }

        private async Task RequestSync(IAsyncWork newWork)
        {
            try
            {
                await semaphoreForRequestSync.WaitAsync();
                if (!concurrentQueue.IsEmpty)
                {
                    foreach (IAsyncWork work in concurrentQueue)
                    {
                        // A duplicate is a waiting work of the same concrete type whose ObjectId
                        // is equal by string comparison; two null ObjectIds also count as equal.
                        // The running work is not in the queue, so a request matching it is still
                        // added.
                        if (work.GetType() == newWork.GetType() && work.ObjectId == newWork.ObjectId)
                        {
                            mvxMessenger.Publish(new NotAddedToSchedulerQueueMessage(this, newWork.Ticket));
                            newWork.Dispose();
                            newWork = null;
                            return;
                        }
                    }
                }

                // On an empty queue a plain enqueue already puts the work first, so no reorder is
                // needed.
                if (IsNewWorkHasPriority(newWork) && !concurrentQueue.IsEmpty)
                {
                    ReorganizeQueue(newWork);
                }
                else
                {
                    concurrentQueue.Enqueue(newWork);
                }
            }
            finally
            {
                semaphoreForRequestSync.Release();
            }

            // Logging happens after the request semaphore is released, so publishing the message
            // does not hold up other requests.
            Log(string.IsNullOrEmpty(newWork.CallerName) ?
                newWork.GetType().Name + " enqueued" :
                newWork.GetType().Name + " enqueued from " + newWork.CallerName);

            // Each successful request tries to drain the queue. If a drain is already running,
            // this call waits on the execution semaphore instead of running works in parallel.
            if (RunningState == SchedulerRunningState.Running)
                await ExecSync();
        }

        /// <summary>
        /// If authentication is denied, the queue is cleared. A network failure flagged
        /// CanceledByScheduler is only logged. Any other network failure is added to the logs
        /// service and clears the queue. Other error types end here without any log.
        /// </summary>
        protected async Task HandleGMException(GMException gmex)
        {
            bool isAuthenticationDenied = await checkAuthService.CheckIsAuthenticationDenied(gmex);

            if (!isAuthenticationDenied)
            {
                if (gmex.Error?.ErrorType == GmErrorType.NetworkFailure)
                {
                    if (gmex.Error.ErrorSubtype == GmErrorSubtype.CanceledByScheduler)
                        Log($"{currentWork?.GetType().Name ?? string.Empty} Canceled by the scheduler");
                    else
                    {
                        await logsService.AddLogAsync(gmex.GetDisplaybleMessage());
                        Log($"Network error");
                        ClearQueue();
                    }
                }
            }
            else ClearQueue();
        }

        #endregion Protected / Private

        #region IDisposable Support

        /// <summary>
        /// The finalizer skips disposing the semaphores but still disposes the queued works through
        /// ClearQueue.
        /// </summary>
        ~SchedulerService()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// disposedValue makes a second call do nothing, so the semaphores and queued works are
        /// disposed only once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (semaphoreForCurrentWork != null)
                    {
                        semaphoreForCurrentWork.Dispose();
                        semaphoreForCurrentWork = null;
                    }
                    if (semaphoreForExecution != null)
                    {
                        semaphoreForExecution.Dispose();
                        semaphoreForExecution = null;
                    }
                    if (semaphoreForRequestSync != null)
                    {
                        semaphoreForRequestSync.Dispose();
                        semaphoreForRequestSync = null;
                    }
                }
                ClearQueue();
                disposedValue = true;
            }
        }

        #endregion
    }
}
