// Stand-in for Android.Graphics.Canvas: draws on a bitmap (with Skia).
using SkiaSharp;

namespace Android.Graphics
{
    /// <summary>
    /// Draws into a bitmap.
    /// </summary>
    public class Canvas : Java.Lang.Object
    {
        /// <summary>
        /// A canvas that draws into the bitmap.
        /// </summary>
        public Canvas(Bitmap bitmap)
        {
            Native = new SKCanvas(bitmap.Native);
        }

        internal SKCanvas Native { get; }

        /// <summary>
        /// Fills the whole canvas with the colour.
        /// </summary>
        public void DrawColor(Color color)
        {
            Native.Clear(new SKColor((uint)color.ToArgb()));
        }

        /// <summary>
        /// Frees the canvas.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Native.Dispose();
        }
    }
}
