// Stand-in for Android.Graphics.Drawables.ColorDrawable: a plain colour.
using SkiaSharp;

namespace Android.Graphics.Drawables
{
    /// <summary>
    /// Fills its bounds with a colour.
    /// </summary>
    public class ColorDrawable : Drawable
    {
        /// <summary>
        /// A transparent colour drawable.
        /// </summary>
        public ColorDrawable()
        {
        }

        /// <summary>
        /// A drawable of the colour.
        /// </summary>
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        /// <summary>
        /// The colour.
        /// </summary>
        public virtual Color Color { get; set; }

        /// <summary>
        /// Fills the bounds.
        /// </summary>
        public override void Draw(Canvas canvas)
        {
            using (SKPaint paint = new SKPaint { Color = new SKColor((uint)Color.ToArgb()) })
                canvas.Native.DrawRect(Rect, paint);
        }
    }
}
