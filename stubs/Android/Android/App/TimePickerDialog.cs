// Stand-in for Android.App.TimePickerDialog: lets the user pick a time; OK reports it, Cancel cancels.
using System;
using Android.Content;

namespace Android.App
{
    /// <summary>
    /// A dialog picking a time of day.
    /// </summary>
    public class TimePickerDialog : AlertDialog
    {
        private readonly EventHandler<TimeSetEventArgs> callBack;

        /// <summary>
        /// A picker showing the time that reports the chosen time to the callback.
        /// </summary>
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView)
            : base(context)
        {
            this.callBack = callBack;
            Is24HourView = is24HourView;
            UpdateTime(hourOfDay, minute);
            SetButton((int)DialogButtonType.Positive, "OK", (sender, e) => this.callBack?.Invoke(this, new TimeSetEventArgs(HourOfDay, Minute)));
            SetButton((int)DialogButtonType.Negative, "Cancel", (sender, e) => Cancel());
        }

        /// <summary>True for a 24-hour clock.</summary>
        public bool Is24HourView { get; }

        /// <summary>Chosen hour.</summary>
        public int HourOfDay { get; private set; }

        /// <summary>Chosen minute.</summary>
        public int Minute { get; private set; }

        /// <summary>
        /// Changes the chosen time.
        /// </summary>
        public void UpdateTime(int hourOfDay, int minuteOfHour)
        {
            HourOfDay = hourOfDay;
            Minute = minuteOfHour;
        }

        /// <summary>
        /// The time the user set.
        /// </summary>
        public class TimeSetEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public TimeSetEventArgs(int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            /// <summary>Hour.</summary>
            public int HourOfDay { get; }

            /// <summary>Minute.</summary>
            public int Minute { get; }
        }
    }
}
