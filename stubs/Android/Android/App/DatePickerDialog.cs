// Stand-in for Android.App.DatePickerDialog: lets the user pick a date; OK reports it, Cancel cancels.
using System;
using Android.Content;

namespace Android.App
{
    /// <summary>
    /// A dialog picking a date.
    /// </summary>
    public class DatePickerDialog : AlertDialog
    {
        private readonly EventHandler<DateSetEventArgs> callBack;

        /// <summary>
        /// A picker showing the date (month from 0) that reports the chosen date to the callback.
        /// </summary>
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
            : base(context)
        {
            this.callBack = callBack;
            UpdateDate(year, monthOfYear, dayOfMonth);
            SetButton((int)DialogButtonType.Positive, "OK", (sender, e) => this.callBack?.Invoke(this, new DateSetEventArgs(Year, MonthOfYear, DayOfMonth)));
            SetButton((int)DialogButtonType.Negative, "Cancel", (sender, e) => Cancel());
        }

        /// <summary>Chosen year.</summary>
        public int Year { get; private set; }

        /// <summary>Chosen month (0-11).</summary>
        public int MonthOfYear { get; private set; }

        /// <summary>Chosen day.</summary>
        public int DayOfMonth { get; private set; }

        /// <summary>
        /// Changes the chosen date (month from 0).
        /// </summary>
        public void UpdateDate(int year, int monthOfYear, int dayOfMonth)
        {
            Year = year;
            MonthOfYear = monthOfYear;
            DayOfMonth = dayOfMonth;
        }

        /// <summary>
        /// The date the user set.
        /// </summary>
        public class DateSetEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments (month from 0).
            /// </summary>
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth)
            {
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            /// <summary>Year.</summary>
            public int Year { get; }

            /// <summary>Month (0-11).</summary>
            public int MonthOfYear { get; }

            /// <summary>Day.</summary>
            public int DayOfMonth { get; }

            /// <summary>The date.</summary>
            public DateTime Date
            {
                get
                {
                    return new DateTime(Year, MonthOfYear + 1, DayOfMonth);
                }
            }
        }
    }
}
