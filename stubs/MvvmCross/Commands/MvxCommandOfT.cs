// Stand-in for MvvmCross.Commands.MvxCommand<T> (MvvmCross core).
using System;

namespace MvvmCross.Commands
{
    /// <summary>
    /// Synchronous command with a typed parameter; a missing or mistyped parameter is passed as default(T).
    /// </summary>
    public class MvxCommand<T> : MvxCommandBase, IMvxCommand<T>
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        /// <summary>Creates the command; without canExecute it can always run.</summary>
        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        /// <inheritdoc />
        public bool CanExecute(object parameter)
        {
            return CanExecute(parameter is T typed ? typed : default(T));
        }

        /// <inheritdoc />
        public bool CanExecute(T parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        /// <inheritdoc />
        public bool CanExecute()
        {
            return CanExecute(default(T));
        }

        /// <inheritdoc />
        public void Execute(object parameter)
        {
            Execute(parameter is T typed ? typed : default(T));
        }

        /// <inheritdoc />
        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
            {
                execute(parameter);
            }
        }

        /// <inheritdoc />
        public void Execute()
        {
            Execute(default(T));
        }
    }
}
