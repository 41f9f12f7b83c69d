// Stand-in for MvvmCross.Base.MvxMainThreadDispatchingObject (MvvmCross core): base of objects that notify on the UI thread.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    /// <summary>
    /// Gives view models, commands and collections the main-thread dispatcher of the global container.
    /// </summary>
    public abstract class MvxMainThreadDispatchingObject
    {
        /// <summary>
        /// The dispatcher registered in Mvx.IoCProvider, or null when there is none.
        /// </summary>
        protected IMvxMainThreadAsyncDispatcher AsyncDispatcher
        {
            get
            {
                IMvxMainThreadAsyncDispatcher dispatcher = null;
                Mvx.IoCProvider?.TryResolve(out dispatcher);
                return dispatcher;
            }
        }

        /// <summary>
        /// Runs the action on the main thread, or inline when no dispatcher is registered.
        /// </summary>
        protected Task InvokeOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            var dispatcher = AsyncDispatcher;
            if (dispatcher == null)
            {
                action();
                return Task.CompletedTask;
            }
            return dispatcher.ExecuteOnMainThreadAsync(action, maskExceptions);
        }
    }
}
