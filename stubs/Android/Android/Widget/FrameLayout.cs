// Stand-in for Android.Widget.FrameLayout: stacks its children.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A group that stacks its children.
    /// </summary>
    public class FrameLayout : Android.Views.ViewGroup
    {
        /// <summary>
        /// Creates the view in the context.
        /// </summary>
        public FrameLayout(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes.
        /// </summary>
        public FrameLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes and a default style.
        /// </summary>
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes and default styles.
        /// </summary>
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java view.
        /// </summary>
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
