// Stand-in for Android.Graphics.Typeface: a font, named by the asset it comes from (text is not drawn here).
using Android.Content.Res;

namespace Android.Graphics
{
    /// <summary>
    /// A font face.
    /// </summary>
    public class Typeface : Java.Lang.Object
    {
        private Typeface(string assetPath)
        {
            AssetPath = assetPath;
        }

        /// <summary>
        /// Asset path of the font file.
        /// </summary>
        public string AssetPath { get; }

        /// <summary>
        /// The font of an asset file.
        /// </summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            return new Typeface(path);
        }
    }
}
