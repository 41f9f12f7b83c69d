// Stand-in for MvvmCross.Commands.MvxCommand (MvvmCross core).
using System;

namespace MvvmCross.Commands
{
    /// <summary>
    /// Synchronous command over an action and an optional CanExecute test.
    /// </summary>
    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        /// <summary>Creates the command; without canExecute it can always run.</summary>
        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        /// <inheritdoc />
        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute();
        }

        /// <inheritdoc />
        public bool CanExecute()
        {
            return CanExecute(null);
        }

        /// <inheritdoc />
        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                execute();
            }
        }

        /// <inheritdoc />
        public void Execute()
        {
            Execute(null);
        }
    }
}
