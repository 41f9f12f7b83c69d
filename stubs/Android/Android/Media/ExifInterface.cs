// Stand-in for Android.Media.ExifInterface: reads the EXIF tags of a photo (the orientation, through Skia).
using SkiaSharp;

namespace Android.Media
{
    /// <summary>
    /// The EXIF tags of an image file.
    /// </summary>
    public class ExifInterface : Java.Lang.Object
    {
        /// <summary>Name of the orientation tag.</summary>
        public const string TagOrientation = "Orientation";

        private readonly int orientation;

        /// <summary>
        /// Reads the tags of the file.
        /// </summary>
        public ExifInterface(string filename)
        {
            using (SKCodec codec = SKCodec.Create(filename))
                orientation = codec == null ? 0 : (int)codec.EncodedOrigin;
        }

        /// <summary>
        /// The tag's value as int, or the default when the file has none.
        /// </summary>
        public virtual int GetAttributeInt(string tag, int defaultValue)
        {
            return tag == TagOrientation && orientation != 0 ? orientation : defaultValue;
        }
    }
}
