// Stand-in for MvvmCross.Plugin.PictureChooser.Platforms.Android.MvxPictureChooserTask (MvvmCross PictureChooser
// plugin, Android part). The camera and the gallery are the tester's: the image files given with EnqueuePicture are
// what the user shoots or picks, in order; with none left the user cancels.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;

namespace MvvmCross.Plugin.PictureChooser.Platforms.Android
{
    /// <summary>
    /// Takes or picks the next given picture, decoded at a sample size that brings its longer side near the
    /// maximum dimension, as a JPEG of the quality asked.
    /// </summary>
    public class MvxPictureChooserTask : IMvxPictureChooserTask
    {
        private static readonly ConcurrentQueue<string> pictures = new ConcurrentQueue<string>();

        /// <summary>The next picture the user shoots or picks (an image file).</summary>
        public static void EnqueuePicture(string imagePath)
        {
            pictures.Enqueue(imagePath);
        }

        /// <inheritdoc />
        public Task<Stream> TakePictureAsync(int maxPixelDimension, int percentQuality)
        {
            return Task.FromResult(NextPicture(maxPixelDimension, percentQuality));
        }

        /// <inheritdoc />
        public Task<Stream> ChoosePictureFromLibraryAsync(int maxPixelDimension, int percentQuality)
        {
            return Task.FromResult(NextPicture(maxPixelDimension, percentQuality));
        }

        private static Stream NextPicture(int maxPixelDimension, int percentQuality)
        {
            if (!pictures.TryDequeue(out var path))
            {
                return null;
            }
            var bounds = new BitmapFactory.Options { InJustDecodeBounds = true };
            BitmapFactory.DecodeFile(path, bounds);
            var largest = Math.Max(bounds.OutWidth, bounds.OutHeight);
            var sampleSize = Math.Max(1, (int)Math.Ceiling(largest / (double)Math.Max(1, maxPixelDimension)));
            var bitmap = BitmapFactory.DecodeFile(path, new BitmapFactory.Options { InSampleSize = sampleSize })
                ?? throw new IOException($"'{path}' is no image");
            var stream = new MemoryStream();
            using (bitmap)
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, percentQuality, stream);
            }
            stream.Position = 0;
            return stream;
        }
    }
}
