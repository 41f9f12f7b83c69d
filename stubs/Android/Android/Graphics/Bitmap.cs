// Stand-in for Android.Graphics.Bitmap: an image in memory, held by Skia (Android's own graphics library).
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    /// <summary>
    /// A bitmap of ARGB pixels.
    /// </summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        internal Bitmap(SKBitmap bitmap)
        {
            Native = bitmap;
        }

        internal SKBitmap Native { get; private set; }

        internal static Bitmap Wrap(SKBitmap bitmap)
        {
            return new Bitmap(bitmap);
        }

        /// <summary>
        /// Width in pixels.
        /// </summary>
        public int Width
        {
            get
            {
                return Native.Width;
            }
        }

        /// <summary>
        /// Height in pixels.
        /// </summary>
        public int Height
        {
            get
            {
                return Native.Height;
            }
        }

        /// <summary>
        /// A bitmap made of part of the source, transformed by the matrix.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            SKMatrix matrix = m?.Value ?? SKMatrix.Identity;
            SKRect bounds = matrix.MapRect(new SKRect(0, 0, width, height));
            SKBitmap result = new SKBitmap((int)System.Math.Round(bounds.Width), (int)System.Math.Round(bounds.Height));
            using (SKCanvas canvas = new SKCanvas(result))
            {
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.Concat(ref matrix);
                canvas.DrawBitmap(source.Native, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height));
            }
            return new Bitmap(result);
        }

        /// <summary>
        /// ARGB colour of a pixel.
        /// </summary>
        public int GetPixel(int x, int y)
        {
            return unchecked((int)(uint)Native.GetPixel(x, y));
        }

        /// <summary>
        /// Writes the image in the format and quality (0-100) to the stream.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (SKImage image = SKImage.FromBitmap(Native))
            using (SKData data = image.Encode(format.Format, quality))
            {
                if (data == null)
                    return false;
                data.SaveTo(stream);
                return true;
            }
        }

        /// <summary>
        /// Frees the pixels.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Native?.Dispose();
            Native = null;
        }

        /// <summary>
        /// An image file format.
        /// </summary>
        public sealed class CompressFormat : Java.Lang.Object
        {
            private CompressFormat(SKEncodedImageFormat format)
            {
                Format = format;
            }

            /// <summary>JPEG (lossy).</summary>
            public static CompressFormat Jpeg { get; } = new CompressFormat(SKEncodedImageFormat.Jpeg);

            /// <summary>PNG (lossless).</summary>
            public static CompressFormat Png { get; } = new CompressFormat(SKEncodedImageFormat.Png);

            internal SKEncodedImageFormat Format { get; }
        }
    }
}
