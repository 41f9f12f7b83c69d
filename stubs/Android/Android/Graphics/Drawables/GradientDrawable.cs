// Stand-in for Android.Graphics.Drawables.GradientDrawable: a filled shape.
using SkiaSharp;

namespace Android.Graphics.Drawables
{
    /// <summary>
    /// A shape filled with a colour.
    /// </summary>
    public class GradientDrawable : Drawable
    {
        /// <summary>
        /// Fill colour (ARGB).
        /// </summary>
        public int Color { get; private set; }

        /// <summary>
        /// The shape.
        /// </summary>
        public ShapeType Shape { get; private set; }

        /// <summary>
        /// Sets the fill colour.
        /// </summary>
        public virtual void SetColor(int argb)
        {
            Color = argb;
        }

        /// <summary>
        /// Sets the shape.
        /// </summary>
        public virtual void SetShape(ShapeType shape)
        {
            Shape = shape;
        }

        /// <summary>
        /// Fills the shape within the bounds.
        /// </summary>
        public override void Draw(Canvas canvas)
        {
            using (SKPaint paint = new SKPaint { Color = new SKColor((uint)Color), IsAntialias = true })
            {
                if (Shape == ShapeType.Oval)
                    canvas.Native.DrawOval(Rect, paint);
                else
                    canvas.Native.DrawRect(Rect, paint);
            }
        }
    }
}
