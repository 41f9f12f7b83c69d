// Stand-in for Android.OS.Handler: posts work to a looper's thread.
using System;

namespace Android.OS
{
    /// <summary>
    /// Sends work to the thread of a looper.
    /// </summary>
    public class Handler : Java.Lang.Object
    {
        /// <summary>
        /// A handler of the calling thread's looper (the main looper when the thread has none).
        /// </summary>
        public Handler()
            : this(Looper.MyLooper() ?? Looper.MainLooper)
        {
        }

        /// <summary>
        /// A handler of the looper.
        /// </summary>
        public Handler(Looper looper)
        {
            Looper = looper;
        }

        /// <summary>
        /// The looper that runs the posted work.
        /// </summary>
        public Looper Looper { get; }

        /// <summary>
        /// Runs the action on the looper's thread as soon as possible.
        /// </summary>
        public bool Post(Action action)
        {
            Looper.Post(action, 0);
            return true;
        }

        /// <summary>
        /// Runs the action on the looper's thread after the delay (milliseconds).
        /// </summary>
        public bool PostDelayed(Action action, long delayMillis)
        {
            Looper.Post(action, delayMillis);
            return true;
        }
    }
}
