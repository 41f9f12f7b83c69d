/*
 * Loads an image file scaled down toward a target size and turned upright according to its EXIF
 * orientation tag. It decodes twice: first for the dimensions only, then for the pixels at the
 * chosen sample size. It rotates the result afterwards if the tag asks for it.
 */
using Android.Graphics;
using Android.Media;

namespace CyveRo.Mobile.Droid.Helpers
{
    public static class BitmapHelper
    {
        public static Bitmap? LoadAndResizeBitmap(string fileName, int width, int height)
        {
            BitmapFactory.Options options = new BitmapFactory.Options();
            // With InJustDecodeBounds set, DecodeFile only fills OutWidth and OutHeight and does
            // not allocate any pixels.
            options.InJustDecodeBounds = true;
            BitmapFactory.DecodeFile(fileName, options);

            int outHeight = options.OutHeight;
            int outWidth = options.OutWidth;
            int inSampleSize = 1;

            if (outHeight > height || outWidth > width)
            {
                // The ratio follows the longer side and uses integer division. For example, a
                // 3000x4000 photo with an 800x600 target uses 4000/600 = 6. Images already within
                // the bounds keep a sample size of 1.
                inSampleSize = outWidth < outHeight
                    ? outHeight / height
                    : outWidth / width;
            }

            options.InSampleSize = inSampleSize;
            options.InJustDecodeBounds = false;
            Bitmap? bitmap = BitmapFactory.DecodeFile(fileName, options);
            Bitmap? rotatedBitmap = null;

            ExifInterface? exifInterface = new ExifInterface(fileName);
            Orientation result = (Orientation)exifInterface.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);
            float? rotationAngle = null;
            switch (result)
            {
                // Only the three pure rotations are handled. Any other tag value leaves
                // rotationAngle null, and the decoded bitmap is returned unchanged.
                case Orientation.Rotate90: rotationAngle = 90; break;
                case Orientation.Rotate180: rotationAngle = 180; break;
                case Orientation.Rotate270: rotationAngle = 270; break;
            }
            if (rotationAngle is object)
            {
                using (Matrix? matrix = new Matrix())
                {
                    matrix.PreRotate(rotationAngle.Value);
                    rotatedBitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, false);
                    bitmap.Dispose();
                    bitmap = null;
                }
            }
            return rotatedBitmap ?? bitmap;
        }
    }
}
