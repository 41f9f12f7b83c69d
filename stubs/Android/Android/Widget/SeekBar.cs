// Stand-in for Android.Widget.SeekBar: a progress bar the user drags.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A slider.
    /// </summary>
    public class SeekBar : ProgressBar
    {
        /// <summary>
        /// Creates the slider in the context.
        /// </summary>
        public SeekBar(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the slider from layout attributes.
        /// </summary>
        public SeekBar(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java slider.
        /// </summary>
        protected SeekBar(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Raised when the progress changes.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Raises ProgressChanged.
        /// </summary>
        protected override void OnProgressChanged(int value)
        {
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, value, false));
        }

        /// <summary>
        /// A change of the slider's progress.
        /// </summary>
        public class ProgressChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
            {
                SeekBar = seekBar;
                Progress = progress;
                FromUser = fromUser;
            }

            /// <summary>The slider.</summary>
            public SeekBar SeekBar { get; }

            /// <summary>The new progress.</summary>
            public int Progress { get; }

            /// <summary>Whether the user moved it.</summary>
            public bool FromUser { get; }
        }
    }
}
