// Stand-in for MvvmCross.Commands.IMvxAsyncCommand (MvvmCross core).
using System.Threading.Tasks;

namespace MvvmCross.Commands
{
    /// <summary>
    /// A command whose work is asynchronous and can be cancelled.
    /// </summary>
    public interface IMvxAsyncCommand : IMvxCommand
    {
        /// <summary>Runs the command and completes when its work completes.</summary>
        Task ExecuteAsync(object parameter = null);

        /// <summary>Cancels the running executions' token.</summary>
        void Cancel();
    }
}
