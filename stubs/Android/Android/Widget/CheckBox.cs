// Stand-in for Android.Widget.CheckBox.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A check box.
    /// </summary>
    public class CheckBox : CompoundButton
    {
        /// <summary>
        /// Creates the view in the context.
        /// </summary>
        public CheckBox(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes.
        /// </summary>
        public CheckBox(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes and a default style.
        /// </summary>
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes and default styles.
        /// </summary>
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java view.
        /// </summary>
        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
