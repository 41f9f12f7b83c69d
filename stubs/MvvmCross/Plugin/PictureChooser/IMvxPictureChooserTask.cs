// Stand-in for MvvmCross.Plugin.PictureChooser.IMvxPictureChooserTask (MvvmCross PictureChooser plugin): the
// platform-neutral contract; the platform part implements and registers it.
using System.IO;
using System.Threading.Tasks;

namespace MvvmCross.Plugin.PictureChooser
{
    /// <summary>
    /// Takes or picks a picture, scaled to a maximum dimension and compressed to a JPEG quality.
    /// </summary>
    public interface IMvxPictureChooserTask
    {
        /// <summary>A picture from the camera, or null when the user cancels.</summary>
        Task<Stream> TakePictureAsync(int maxPixelDimension, int percentQuality);

        /// <summary>A picture from the library, or null when the user cancels.</summary>
        Task<Stream> ChoosePictureFromLibraryAsync(int maxPixelDimension, int percentQuality);
    }
}
