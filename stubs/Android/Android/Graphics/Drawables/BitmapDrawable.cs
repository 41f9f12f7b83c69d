// Stand-in for Android.Graphics.Drawables.BitmapDrawable: an image.
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
    /// <summary>
    /// Draws a bitmap.
    /// </summary>
    public class BitmapDrawable : Drawable
    {
        /// <summary>
        /// A drawable of the bitmap.
        /// </summary>
        public BitmapDrawable(Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        /// <summary>
        /// The image.
        /// </summary>
        public Bitmap Bitmap { get; }

        /// <summary>
        /// Height of the image.
        /// </summary>
        public override int IntrinsicHeight
        {
            get
            {
                return Bitmap.Height;
            }
        }

        /// <summary>
        /// Width of the image.
        /// </summary>
        public override int IntrinsicWidth
        {
            get
            {
                return Bitmap.Width;
            }
        }

        /// <summary>
        /// Draws the image scaled to the bounds.
        /// </summary>
        public override void Draw(Canvas canvas)
        {
            canvas.Native.DrawBitmap(Bitmap.Native, Rect);
        }
    }
}
