// Stand-in for MvvmCross.Commands.IMvxAsyncCommand<T> (MvvmCross core).
using System.Threading.Tasks;

namespace MvvmCross.Commands
{
    /// <summary>
    /// An asynchronous command with a typed parameter.
    /// </summary>
    public interface IMvxAsyncCommand<T> : IMvxCommand<T>, IMvxAsyncCommand
    {
        /// <summary>Runs the command with the parameter and completes when its work completes.</summary>
        Task ExecuteAsync(T parameter);
    }
}
