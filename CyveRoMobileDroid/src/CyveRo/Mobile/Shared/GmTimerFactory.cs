using CyveRo.Mobile.Core.Interfaces;
using System;
using System.Threading;

namespace CyveRo.Mobile.Shared
{
    /// <summary>
    /// Factory to create timer
    /// </summary>
    public class GmTimerFactory : IGMTimerFactory
    {
        /// <summary>
        /// Create the GMTimer
        /// </summary>
        /// <param name="callback">Call back method call with the timer</param>
        /// <param name="dueTime">Time to start the timer</param>
        /// <param name="period">Period between the timer</param>
        /// <returns>GMTimer</returns>
        public IGMTimer CreateTimer(Action callback, int dueTime, int period)
        {
            // dueTime and period are in milliseconds, as for System.Threading.Timer. A period of
            // Timeout.Infinite (-1) fires only once.
            return new GMTimer(callback, dueTime, period);
        }

        /// <summary>
        /// GMTimer
        /// </summary>
        public class GMTimer : IGMTimer
        {
            /// <summary>
            /// Method to call on call back
            /// </summary>
            private Action callBack;
            private Timer timer;

            /// <summary>
            /// Simple GMTimer
            /// </summary>
            /// <param name="callback">Method to call on call back</param>
            /// <param name="dueTime">Time to start the timer</param>
            /// <param name="period">Period between the timer</param>
            public GMTimer(Action callback, int dueTime, int period)
            {
                this.callBack = callback;
                // The timer starts as soon as it is constructed, and the callback runs on a
                // thread-pool thread.
                timer = new Timer(GmTimerCallback, null, dueTime, period);
            }

            /// <summary>
            /// Method to change the timer
            /// </summary>
            /// <param name="dueTime">Time to start the timer</param>
            /// <param name="period">Period between the timer</param>
            public void Change(int dueTime, int period)
            {
                // Test to be sur that the timer is not dispose
                if (timer != null)
                    timer.Change(dueTime, period);
            }

            /// <summary>
            /// Method to dispose the timer
            /// </summary>
            public void Dispose()
            {
                // Dispose may be called more than once. A callback already running can still
                // finish after this call.
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }

            /// <summary>
            /// Callback timer methode
            /// </summary>
            /// <param name="state">Status of objet need by the timer</param>
            private void GmTimerCallback(object state)
            {
                // With a null callback, ticks do nothing.
                if (callBack != null)
                    callBack();
            }
        }
    }
}
