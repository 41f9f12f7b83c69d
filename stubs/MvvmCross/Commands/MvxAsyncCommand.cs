// Stand-in for MvvmCross.Commands.MvxAsyncCommand (MvvmCross core).
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MvvmCross.Commands
{
    /// <summary>
    /// Asynchronous command over a task-returning function, with or without a cancellation token.
    /// </summary>
    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxAsyncCommand
    {
        private readonly Func<CancellationToken, Task> execute;
        private readonly Func<bool> canExecute;

        /// <summary>Creates the command over work that takes no token.</summary>
        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : this(token => execute(), canExecute, allowConcurrentExecutions)
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
        }

        /// <summary>Creates the command over work that receives the command's cancellation token.</summary>
        public MvxAsyncCommand(Func<CancellationToken, Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        /// <inheritdoc />
        public Task ExecuteAsync(object parameter = null)
        {
            return ExecuteAsync(parameter, false);
        }

        /// <inheritdoc />
        protected override bool CanExecuteImpl(object parameter)
        {
            return canExecute == null || canExecute();
        }

        /// <inheritdoc />
        protected override Task ExecuteAsyncImpl(object parameter)
        {
            return execute(CancelToken);
        }
    }
}
