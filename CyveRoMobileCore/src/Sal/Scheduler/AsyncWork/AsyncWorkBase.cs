/*
 * Common base for scheduled work items. Each instance gets a unique ticket when it is constructed.
 * Subclasses create the cancellation source during a run and store it here, so Cancel and Dispose
 * can act on it. ExceptionDuringAsyncWork records whether a run threw. The virtual defaults do
 * nothing: a run succeeds at once, pausing is reported as unsupported, and Restart is empty.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork
{
    public class AsyncWorkBase : IAsyncWork, IDisposable
    {
        protected CancellationTokenSource cancellationTokenSource;

        public bool ExceptionDuringAsyncWork { get; protected set; } = false;

        public virtual bool IsPaused { get; } = false;

        public AsyncWorkBase() => ticket = System.Guid.NewGuid();

        public string CallerName { get; set; }
        private bool isSend = false;
        public bool IsSend { get => isSend; set => isSend = value; }
        private string objectId = null;
        public string ObjectId { get => objectId; set => objectId = value; }
        private readonly System.Guid ticket;
        public System.Guid Ticket => ticket;

        public void Cancel()
        {
            // Does nothing before a run has created its source or after Dispose has cleared it,
            // and never cancels twice.
            if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
                cancellationTokenSource.Cancel();
        }

        public void Dispose()
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Dispose();
                // Clearing the field makes a second Dispose, or a later Cancel, do nothing.
                cancellationTokenSource = null;
            }
        }

        public virtual async Task<bool> DoAsyncWork()
        {            
            return await Task.FromResult(true);
        }
        public virtual bool IsPausable()
        {
            return false;
        }

        public virtual Task Pause()
        {
            return Task.CompletedTask;
        }

        public virtual void Restart()
        {
        }

        protected async Task<bool> ExecuteDoAsyncWork(Func<Task<bool>> toExec)
        {
            try
            {
                var res = await toExec();
                return res;
            }
            catch
            {
                // The flag is set and the same exception is rethrown, so callers still see the
                // failure; nothing here clears the flag on a later successful run.
                ExceptionDuringAsyncWork = true;
                throw;
            }
        }
    }
}
