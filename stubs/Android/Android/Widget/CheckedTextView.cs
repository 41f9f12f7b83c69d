// Stand-in for Android.Widget.CheckedTextView: a text view with a check mark.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// Text with a check mark.
    /// </summary>
    public class CheckedTextView : TextView
    {
        /// <summary>
        /// Creates the view in the context.
        /// </summary>
        public CheckedTextView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes.
        /// </summary>
        public CheckedTextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java view.
        /// </summary>
        protected CheckedTextView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Whether the check mark shows.
        /// </summary>
        public virtual bool Checked { get; set; }
    }
}
