// Stand-in for MvvmCross.Base.IMvxMainThreadAsyncDispatcher (MvvmCross core): runs work on the UI thread.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    /// <summary>
    /// Runs actions on the main (UI) thread; the platform supplies the implementation.
    /// </summary>
    public interface IMvxMainThreadAsyncDispatcher
    {
        /// <summary>True when the calling thread is the main thread.</summary>
        bool IsOnMainThread { get; }

        /// <summary>
        /// Runs the action on the main thread; with maskExceptions its exceptions are logged, not thrown.
        /// </summary>
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);

        /// <summary>
        /// Runs the asynchronous action on the main thread; with maskExceptions its exceptions are logged, not thrown.
        /// </summary>
        Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true);
    }
}
