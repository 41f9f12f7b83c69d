// Stand-in for Android.Widget.RelativeLayout: places its children relative to each other.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A group placing children relative to each other and to itself.
    /// </summary>
    public class RelativeLayout : Android.Views.ViewGroup
    {
        /// <summary>
        /// Creates the view in the context.
        /// </summary>
        public RelativeLayout(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes.
        /// </summary>
        public RelativeLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes and a default style.
        /// </summary>
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes and default styles.
        /// </summary>
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java view.
        /// </summary>
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
