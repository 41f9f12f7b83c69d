// Stand-in for Android.Widget.ImageButton.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A button showing an image.
    /// </summary>
    public class ImageButton : ImageView
    {
        /// <summary>
        /// Creates the view in the context.
        /// </summary>
        public ImageButton(Context context)
            : base(context)
        {
            Clickable = true;
            Focusable = true;
        }

        /// <summary>
        /// Creates the view from layout attributes.
        /// </summary>
        public ImageButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Clickable = true;
            Focusable = true;
        }

        /// <summary>
        /// Creates the view from layout attributes and a default style.
        /// </summary>
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes and default styles.
        /// </summary>
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java view.
        /// </summary>
        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Clickable = true;
            Focusable = true;
        }
    }
}
