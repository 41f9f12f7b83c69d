// Stand-in for Android.Graphics.Drawables.Drawable: something that can be drawn in a rectangle.
using SkiaSharp;

namespace Android.Graphics.Drawables
{
    /// <summary>
    /// A drawable thing (background, image, divider).
    /// </summary>
    public abstract class Drawable : Java.Lang.Object
    {
        /// <summary>
        /// Id of the resource it was loaded from, or 0.
        /// </summary>
        public int ResourceId { get; internal set; }

        /// <summary>
        /// Left edge of the drawing rectangle.
        /// </summary>
        public int Left { get; private set; }

        /// <summary>
        /// Top edge of the drawing rectangle.
        /// </summary>
        public int Top { get; private set; }

        /// <summary>
        /// Right edge of the drawing rectangle.
        /// </summary>
        public int Right { get; private set; }

        /// <summary>
        /// Bottom edge of the drawing rectangle.
        /// </summary>
        public int Bottom { get; private set; }

        /// <summary>
        /// Natural height, or -1 when it has none.
        /// </summary>
        public virtual int IntrinsicHeight
        {
            get
            {
                return -1;
            }
        }

        /// <summary>
        /// Natural width, or -1 when it has none.
        /// </summary>
        public virtual int IntrinsicWidth
        {
            get
            {
                return -1;
            }
        }

        /// <summary>
        /// Sets the drawing rectangle.
        /// </summary>
        public virtual void SetBounds(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Draws into the canvas, within the bounds.
        /// </summary>
        public abstract void Draw(Canvas canvas);

        /// <summary>
        /// A drawable of the image file, or null when it is no image.
        /// </summary>
        public static Drawable CreateFromPath(string pathName)
        {
            Bitmap bitmap = System.IO.File.Exists(pathName) ? BitmapFactory.DecodeFile(pathName) : null;
            return bitmap == null ? null : new BitmapDrawable(null, bitmap);
        }

        internal SKRect Rect
        {
            get
            {
                return new SKRect(Left, Top, Right, Bottom);
            }
        }
    }
}
