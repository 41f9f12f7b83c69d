// Stand-in for MvvmCross.Base.MvxMainThreadAsyncDispatcher (MvvmCross core): the default main-thread dispatcher.
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace MvvmCross.Base
{
    /// <summary>
    /// Main-thread dispatcher over a synchronization context: work runs inline when the caller is
    /// already on that context (or when there is none), otherwise it is posted to it.
    /// </summary>
    public class MvxMainThreadAsyncDispatcher : IMvxMainThreadAsyncDispatcher
    {
        private readonly SynchronizationContext context;
        private readonly ILogger logger;

        /// <summary>
        /// The context is the main thread's; null runs everything inline on the calling thread.
        /// </summary>
        public MvxMainThreadAsyncDispatcher(SynchronizationContext context = null, ILogger logger = null)
        {
            this.context = context;
            this.logger = logger;
        }

        /// <inheritdoc />
        public virtual bool IsOnMainThread => context == null || SynchronizationContext.Current == context;

        /// <inheritdoc />
        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            return ExecuteOnMainThreadAsync(() =>
            {
                action();
                return Task.CompletedTask;
            }, maskExceptions);
        }

        /// <inheritdoc />
        public async Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            try
            {
                if (IsOnMainThread)
                {
                    await action();
                }
                else
                {
                    await await PostToMainThread(action);
                }
            }
            catch (Exception e) when (maskExceptions)
            {
                logger?.LogError(e, "Exception masked while running on the main thread");
            }
        }

        /// <summary>
        /// Starts the action on the main thread; the result is the task the action returned.
        /// </summary>
        protected virtual Task<Task> PostToMainThread(Func<Task> action)
        {
            var started = new TaskCompletionSource<Task>(TaskCreationOptions.RunContinuationsAsynchronously);
            context.Post(_ =>
            {
                try
                {
                    started.SetResult(action());
                }
                catch (Exception e)
                {
                    started.SetException(e);
                }
            }, null);
            return started.Task;
        }
    }
}
