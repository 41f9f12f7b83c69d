// Stand-in for Android.Widget.Spinner: a drop-down picker.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A drop-down picker.
    /// </summary>
    public class Spinner : AbsSpinner
    {
        /// <summary>
        /// Creates the picker in the context.
        /// </summary>
        public Spinner(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the picker from layout attributes.
        /// </summary>
        public Spinner(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java picker.
        /// </summary>
        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
