// Stand-in for Android.OS.Looper: the message loop of a thread. The main looper is the app's UI thread: whoever
// starts the app (the device program or a test) prepares it on its own thread and then runs its messages
// (Loop, RunPending or RunUntil).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.OS
{
    /// <summary>
    /// Runs the messages posted to one thread, in order of due time.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        private static readonly object mainSync = new object();
        private static Looper main;

        [ThreadStatic]
        private static Looper current;

        private readonly object sync = new object();
        private readonly List<Message> queue = new List<Message>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private bool quitting;

        private Looper(Thread thread)
        {
            Thread = thread;
            SynchronizationContext = new LooperSynchronizationContext(this);
        }

        internal SynchronizationContext SynchronizationContext { get; }

        /// <summary>
        /// The looper of the app's main (UI) thread; prepared on first use if nobody prepared it.
        /// </summary>
        public static Looper MainLooper
        {
            get
            {
                lock (mainSync)
                {
                    if (main == null)
                        PrepareMainLooper();
                    return main;
                }
            }
        }

        /// <summary>
        /// Thread that runs this looper's messages.
        /// </summary>
        public Thread Thread { get; }

        /// <summary>
        /// True when called on this looper's thread.
        /// </summary>
        public bool IsCurrentThread
        {
            get
            {
                return Thread == Thread.CurrentThread;
            }
        }

        /// <summary>
        /// The looper of the calling thread, or null.
        /// </summary>
        public static Looper MyLooper()
        {
            return current;
        }

        /// <summary>
        /// Makes the calling thread the app's main thread, with a new empty message queue and a synchronization
        /// context that posts to it (so awaits on the main thread come back to it).
        /// </summary>
        public static void PrepareMainLooper()
        {
            lock (mainSync)
            {
                main = new Looper(Thread.CurrentThread);
                current = main;
                SynchronizationContext.SetSynchronizationContext(main.SynchronizationContext);
            }
        }

        /// <summary>
        /// Runs the messages until Quit is called (on the looper's thread).
        /// </summary>
        public static void Loop()
        {
            Looper looper = current ?? throw new InvalidOperationException("No looper on this thread.");
            looper.RunUntil(() => looper.quitting, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Stops Loop once the current message is done.
        /// </summary>
        public void Quit()
        {
            lock (sync)
            {
                quitting = true;
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>
        /// Runs every message that is due now, including those posted meanwhile; gives how many ran.
        /// </summary>
        public int RunPending()
        {
            int count = 0;
            while (TakeDue(out Action action))
            {
                action();
                count++;
            }
            return count;
        }

        /// <summary>
        /// Runs messages as they fall due until the condition holds (checked after each batch) or the time is
        /// up; true when the condition held.
        /// </summary>
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            Stopwatch waited = Stopwatch.StartNew();
            while (true)
            {
                RunPending();
                if (condition())
                    return true;
                long left = timeout == Timeout.InfiniteTimeSpan ? long.MaxValue : (long)(timeout - waited.Elapsed).TotalMilliseconds;
                if (left <= 0)
                    return false;
                lock (sync)
                {
                    long untilNext = queue.Count == 0 ? long.MaxValue : Math.Max(0, queue[0].Due - clock.ElapsedMilliseconds);
                    long wait = Math.Min(Math.Min(left, untilNext), 50);
                    if (wait > 0 && !quitting)
                        Monitor.Wait(sync, (int)wait);
                }
            }
        }

        /// <summary>
        /// Runs messages as they fall due for the given time.
        /// </summary>
        public void RunFor(TimeSpan time)
        {
            RunUntil(() => false, time);
        }

        internal void Post(Action action, long delayMillis)
        {
            lock (sync)
            {
                Message message = new Message(clock.ElapsedMilliseconds + Math.Max(0, delayMillis), action);
                int index = queue.FindIndex(m => m.Due > message.Due);
                queue.Insert(index < 0 ? queue.Count : index, message);
                Monitor.PulseAll(sync);
            }
        }

        private bool TakeDue(out Action action)
        {
            lock (sync)
            {
                if (queue.Count > 0 && queue[0].Due <= clock.ElapsedMilliseconds)
                {
                    action = queue[0].Action;
                    queue.RemoveAt(0);
                    return true;
                }
                action = null;
                return false;
            }
        }

        private sealed class Message
        {
            public Message(long due, Action action)
            {
                Due = due;
                Action = action;
            }

            public long Due { get; }

            public Action Action { get; }
        }
    }
}
