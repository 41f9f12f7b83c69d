// Stand-in for Android.Graphics.BitmapFactory: decodes image files (with Skia).
using System;
using SkiaSharp;

namespace Android.Graphics
{
    /// <summary>
    /// Reads bitmaps from files.
    /// </summary>
    public class BitmapFactory : Java.Lang.Object
    {
        /// <summary>
        /// Decodes the file; with InJustDecodeBounds only fills the options' size and gives null. Null when the
        /// file is no image.
        /// </summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            using (SKCodec codec = SKCodec.Create(pathName))
            {
                if (codec == null)
                    return null;
                if (opts != null)
                {
                    opts.OutWidth = codec.Info.Width;
                    opts.OutHeight = codec.Info.Height;
                    if (opts.InJustDecodeBounds)
                        return null;
                }
                SKBitmap full = SKBitmap.Decode(codec);
                int sample = Math.Max(1, opts?.InSampleSize ?? 1);
                if (sample == 1)
                    return new Bitmap(full);
                SKBitmap scaled = full.Resize(new SKImageInfo(Math.Max(1, full.Width / sample), Math.Max(1, full.Height / sample)), SKFilterQuality.Medium);
                full.Dispose();
                return new Bitmap(scaled);
            }
        }

        /// <summary>
        /// Decodes the file, or gives null when it is no image.
        /// </summary>
        public static Bitmap DecodeFile(string pathName)
        {
            return DecodeFile(pathName, null);
        }

        /// <summary>
        /// How to decode, and what the decoding found.
        /// </summary>
        public class Options : Java.Lang.Object
        {
            /// <summary>
            /// Only read the size.
            /// </summary>
            public bool InJustDecodeBounds { get; set; }

            /// <summary>
            /// Keep one pixel in this many, in each direction.
            /// </summary>
            public int InSampleSize { get; set; }

            /// <summary>
            /// Width found in the file.
            /// </summary>
            public int OutWidth { get; set; }

            /// <summary>
            /// Height found in the file.
            /// </summary>
            public int OutHeight { get; set; }
        }
    }
}
