// Stand-in for AndroidX.AppCompat.Widget.Toolbar: the app bar of a screen (title and logo).
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.AppCompat.Widget
{
    /// <summary>
    /// An app bar.
    /// </summary>
    public class Toolbar : ViewGroup
    {
        /// <summary>
        /// Creates the bar in the context.
        /// </summary>
        public Toolbar(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the bar from layout attributes.
        /// </summary>
        public Toolbar(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java bar.
        /// </summary>
        protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Title shown in the bar.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Logo shown in the bar, or null.
        /// </summary>
        public Drawable Logo { get; set; }

        /// <summary>
        /// Shows a drawable resource as logo.
        /// </summary>
        public void SetLogo(int resId)
        {
            Logo = Resources.GetDrawable(resId);
        }
    }
}
