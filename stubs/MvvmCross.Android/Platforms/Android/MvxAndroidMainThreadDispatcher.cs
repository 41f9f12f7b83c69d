// Stand-in for MvvmCross' Android main-thread dispatcher (MvvmCross.Platforms.Android.Views.MvxAndroidViewDispatcher's
// dispatching part): the main thread is the main looper's.
using System;
using System.Threading.Tasks;
using Android.OS;
using Microsoft.Extensions.Logging;
using MvvmCross.Base;

namespace MvvmCross.Platforms.Android
{
    /// <summary>
    /// Runs work inline when called on the main looper's thread (so the UI thread may block on work that
    /// dispatches), otherwise posts it to the main looper.
    /// </summary>
    public class MvxAndroidMainThreadDispatcher : MvxMainThreadAsyncDispatcher
    {
        /// <summary>A dispatcher logging masked exceptions to the logger.</summary>
        public MvxAndroidMainThreadDispatcher(ILogger logger = null) : base(null, logger)
        {
        }

        /// <inheritdoc />
        public override bool IsOnMainThread => Looper.MainLooper.IsCurrentThread;

        /// <inheritdoc />
        protected override Task<Task> PostToMainThread(Func<Task> action)
        {
            var started = new TaskCompletionSource<Task>(TaskCreationOptions.RunContinuationsAsynchronously);
            new Handler(Looper.MainLooper).Post(() =>
            {
                try
                {
                    started.SetResult(action());
                }
                catch (Exception e)
                {
                    started.SetException(e);
                }
            });
            return started.Task;
        }
    }
}
