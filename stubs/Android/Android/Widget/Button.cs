// Stand-in for Android.Widget.Button: a push button.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A button.
    /// </summary>
    public class Button : TextView
    {
        /// <summary>
        /// Creates the view in the context.
        /// </summary>
        public Button(Context context)
            : base(context)
        {
            Clickable = true;
        }

        /// <summary>
        /// Creates the view from layout attributes.
        /// </summary>
        public Button(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Clickable = true;
        }

        /// <summary>
        /// Creates the view from layout attributes and a default style.
        /// </summary>
        public Button(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes and default styles.
        /// </summary>
        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java view.
        /// </summary>
        protected Button(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Clickable = true;
        }
    }
}
