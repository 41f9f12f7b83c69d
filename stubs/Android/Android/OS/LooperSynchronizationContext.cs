// Stand-in for Xamarin.Android's synchronization context of the UI thread: continuations go back to the looper.
using System.Threading;

namespace Android.OS
{
    /// <summary>
    /// Posts work to a looper.
    /// </summary>
    internal sealed class LooperSynchronizationContext : SynchronizationContext
    {
        private readonly Looper looper;

        public LooperSynchronizationContext(Looper looper)
        {
            this.looper = looper;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            looper.Post(() => d(state), 0);
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (looper.IsCurrentThread)
            {
                d(state);
                return;
            }
            // The caller blocks until the looper runs the callback, and in this stub that happens
            // only when something pumps the looper (Loop, RunPending or RunUntil).
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                looper.Post(() =>
                {
                    try
                    {
                        d(state);
                    }
                    finally
                    {
                        done.Set();
                    }
                }, 0);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
