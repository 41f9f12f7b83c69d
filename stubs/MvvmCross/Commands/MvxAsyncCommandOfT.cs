// Stand-in for MvvmCross.Commands.MvxAsyncCommand<T> (MvvmCross core).
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MvvmCross.Commands
{
    /// <summary>
    /// Asynchronous command with a typed parameter; a missing or mistyped parameter is passed as default(T).
    /// </summary>
    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxAsyncCommand<T>
    {
        private readonly Func<T, CancellationToken, Task> execute;
        private readonly Func<T, bool> canExecute;

        /// <summary>Creates the command over work that takes no token.</summary>
        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : this((parameter, token) => execute(parameter), canExecute, allowConcurrentExecutions)
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
        }

        /// <summary>Creates the command over work that receives the command's cancellation token.</summary>
        public MvxAsyncCommand(Func<T, CancellationToken, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        /// <inheritdoc />
        public Task ExecuteAsync(T parameter)
        {
            return ExecuteAsync(parameter, false);
        }

        /// <inheritdoc />
        Task IMvxAsyncCommand.ExecuteAsync(object parameter)
        {
            return ExecuteAsync(parameter, false);
        }

        /// <inheritdoc />
        public void Execute(T parameter)
        {
            Execute((object)parameter);
        }

        /// <inheritdoc />
        public bool CanExecute(T parameter)
        {
            return CanExecute((object)parameter);
        }

        /// <inheritdoc />
        protected override bool CanExecuteImpl(object parameter)
        {
            return canExecute == null || canExecute(Typed(parameter));
        }

        /// <inheritdoc />
        protected override Task ExecuteAsyncImpl(object parameter)
        {
            return execute(Typed(parameter), CancelToken);
        }

        private static T Typed(object parameter)
        {
            return parameter is T typed ? typed : default(T);
        }
    }
}
