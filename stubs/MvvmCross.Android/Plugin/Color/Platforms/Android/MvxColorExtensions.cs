// Stand-in for MvvmCross.Plugin.Color.Platforms.Android.MvxColorExtensions (MvvmCross Color plugin, Android part).
namespace MvvmCross.Plugin.Color.Platforms.Android
{
    /// <summary>
    /// Platform-neutral colours as Android colours.
    /// </summary>
    public static class MvxColorExtensions
    {
        /// <summary>The Android colour with the same alpha, red, green and blue.</summary>
        public static global::Android.Graphics.Color ToNativeColor(this System.Drawing.Color color)
        {
            return new global::Android.Graphics.Color(color.R, color.G, color.B, color.A);
        }
    }
}
