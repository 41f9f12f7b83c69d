// Stand-in for Android.Widget.ImageView: a view showing a drawable.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Shows an image.
    /// </summary>
    public class ImageView : View
    {
        /// <summary>
        /// Creates the view in the context.
        /// </summary>
        public ImageView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes (src).
        /// </summary>
        public ImageView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            string source = XmlAttributeSet.AndroidValue(attrs, "src");
            if (source != null)
                SetImageResource(ResourceTable.ResolveId(source));
        }

        /// <summary>
        /// Creates the view from layout attributes and a default style.
        /// </summary>
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the view from layout attributes and default styles.
        /// </summary>
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java view.
        /// </summary>
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The image shown, or null.
        /// </summary>
        public Drawable Drawable { get; private set; }

        /// <summary>
        /// Shows a drawable resource (0 clears the image).
        /// </summary>
        public virtual void SetImageResource(int resId)
        {
            Drawable = resId == 0 ? null : Resources.GetDrawable(resId);
        }

        /// <summary>
        /// Shows the drawable.
        /// </summary>
        public virtual void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
        }

        /// <summary>
        /// Shows the bitmap.
        /// </summary>
        public virtual void SetImageBitmap(Bitmap bitmap)
        {
            Drawable = bitmap == null ? null : new BitmapDrawable(Resources, bitmap);
        }
    }
}
