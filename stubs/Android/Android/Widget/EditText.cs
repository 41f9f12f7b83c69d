// Stand-in for Android.Widget.EditText: an editable text field (takes the focus).
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A text field the user types in.
    /// </summary>
    public class EditText : TextView
    {
        /// <summary>
        /// Creates the view in the context.
        /// </summary>
        public EditText(Context context)
            : base(context)
        {
            Focusable = true;
        }

        /// <summary>
        /// Creates the view from layout attributes.
        /// </summary>
        public EditText(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Focusable = true;
        }

        /// <summary>
        /// Creates the view from layout attributes and a default style.
        /// </summary>
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes and default styles.
        /// </summary>
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java view.
        /// </summary>
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Focusable = true;
        }
    }
}
