// Stand-in for MvvmCross.Commands.MvxAsyncCommandBase (MvvmCross core).
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MvvmCross.Commands
{
    /// <summary>
    /// Runs asynchronous work: one execution at a time unless concurrent executions are allowed,
    /// a cancellation token shared by the running executions, CanExecute false while running.
    /// </summary>
    public abstract class MvxAsyncCommandBase : MvxCommandBase
    {
        private readonly object syncRoot = new object();
        private readonly bool allowConcurrentExecutions;
        private CancellationTokenSource cancellationTokenSource;
        private int concurrentExecutions;

        /// <summary>Sets whether executions may overlap.</summary>
        protected MvxAsyncCommandBase(bool allowConcurrentExecutions = false)
        {
            this.allowConcurrentExecutions = allowConcurrentExecutions;
        }

        /// <summary>True while an execution runs.</summary>
        public bool IsRunning => Volatile.Read(ref concurrentExecutions) > 0;

        /// <summary>Token of the running executions.</summary>
        protected CancellationToken CancelToken
        {
            get
            {
                lock (syncRoot)
                {
                    return cancellationTokenSource?.Token ?? CancellationToken.None;
                }
            }
        }

        /// <summary>Cancels the token of the running executions.</summary>
        public void Cancel()
        {
            lock (syncRoot)
            {
                cancellationTokenSource?.Cancel();
            }
        }

        /// <summary>Whether the command can run without a parameter.</summary>
        public bool CanExecute()
        {
            return CanExecute(null);
        }

        /// <summary>False while running (unless concurrency is allowed), else the command's own test.</summary>
        public bool CanExecute(object parameter)
        {
            if (!allowConcurrentExecutions && IsRunning)
            {
                return false;
            }
            return CanExecuteImpl(parameter);
        }

        /// <summary>Runs the command without awaiting it (ICommand); cancellation is not an error.</summary>
        public async void Execute(object parameter)
        {
            await ExecuteAsync(parameter, true);
        }

        /// <summary>Runs the command without a parameter, without awaiting it.</summary>
        public void Execute()
        {
            Execute(null);
        }

        /// <summary>The command's own CanExecute test.</summary>
        protected abstract bool CanExecuteImpl(object parameter);

        /// <summary>The command's work.</summary>
        protected abstract Task ExecuteAsyncImpl(object parameter);

        /// <summary>
        /// Runs the work when the command can execute; a cancelled execution throws only when
        /// hideCanceledException is false.
        /// </summary>
        protected async Task ExecuteAsync(object parameter, bool hideCanceledException)
        {
            if (!CanExecuteImpl(parameter))
            {
                return;
            }
            lock (syncRoot)
            {
                if (concurrentExecutions > 0 && !allowConcurrentExecutions)
                {
                    return;
                }
                if (concurrentExecutions == 0)
                {
                    cancellationTokenSource = new CancellationTokenSource();
                }
                concurrentExecutions++;
            }
            RaiseCanExecuteChanged();
            try
            {
                await ExecuteAsyncImpl(parameter);
            }
            catch (OperationCanceledException) when (hideCanceledException)
            {
            }
            finally
            {
                lock (syncRoot)
                {
                    if (--concurrentExecutions == 0)
                    {
                        cancellationTokenSource.Dispose();
                        cancellationTokenSource = null;
                    }
                }
                RaiseCanExecuteChanged();
            }
        }
    }
}
