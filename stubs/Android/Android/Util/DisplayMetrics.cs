// Stand-in for Android.Util.DisplayMetrics: the screen's size and density (a 360x640 dp phone at 2x).
namespace Android.Util
{
    /// <summary>
    /// Size and density of the screen.
    /// </summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Pixels per density-independent pixel.
        /// </summary>
        public float Density { get; set; } = 2f;

        /// <summary>
        /// Screen width in pixels.
        /// </summary>
        public int WidthPixels { get; set; } = 720;

        /// <summary>
        /// Screen height in pixels.
        /// </summary>
        public int HeightPixels { get; set; } = 1280;
    }
}
