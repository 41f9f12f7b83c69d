// Stand-in for Android.Widget.ProgressBar: shows progress towards a maximum.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A progress indicator.
    /// </summary>
    public class ProgressBar : View
    {
        private int progress;

        /// <summary>
        /// Creates the bar in the context.
        /// </summary>
        public ProgressBar(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the bar from layout attributes.
        /// </summary>
        public ProgressBar(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java bar.
        /// </summary>
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Upper end of the progress.
        /// </summary>
        public virtual int Max { get; set; } = 100;

        /// <summary>
        /// Current progress (kept between 0 and Max).
        /// </summary>
        public virtual int Progress
        {
            get
            {
                return progress;
            }
            set
            {
                int clamped = Math.Max(0, Math.Min(Max, value));
                if (clamped == progress)
                    return;
                progress = clamped;
                OnProgressChanged(clamped);
            }
        }

        /// <summary>
        /// True when the bar shows activity without a value.
        /// </summary>
        public virtual bool Indeterminate { get; set; }

        /// <summary>
        /// Called after the progress changed.
        /// </summary>
        protected virtual void OnProgressChanged(int value)
        {
        }
    }
}
