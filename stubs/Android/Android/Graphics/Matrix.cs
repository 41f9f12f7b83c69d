// Stand-in for Android.Graphics.Matrix: a 2D transform (Skia's, as on Android).
using SkiaSharp;

namespace Android.Graphics
{
    /// <summary>
    /// A 3x3 transform of points.
    /// </summary>
    public class Matrix : Java.Lang.Object
    {
        /// <summary>
        /// The identity transform.
        /// </summary>
        public Matrix()
        {
            Value = SKMatrix.Identity;
        }

        internal SKMatrix Value { get; private set; }

        /// <summary>
        /// Rotates by the degrees before the current transform.
        /// </summary>
        public virtual bool PreRotate(float degrees)
        {
            Value = SKMatrix.Concat(Value, SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }
    }
}
