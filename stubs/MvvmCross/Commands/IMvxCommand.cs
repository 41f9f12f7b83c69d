// Stand-in for MvvmCross.Commands.IMvxCommand (MvvmCross core).
using System.Windows.Input;

namespace MvvmCross.Commands
{
    /// <summary>
    /// A bindable command that can be run without a parameter and asked to re-query CanExecute.
    /// </summary>
    public interface IMvxCommand : ICommand
    {
        /// <summary>Tells listeners that CanExecute may have changed.</summary>
        void RaiseCanExecuteChanged();

        /// <summary>Runs the command without a parameter, when it can execute.</summary>
        void Execute();

        /// <summary>Whether the command can run without a parameter.</summary>
        bool CanExecute();
    }
}
