// Stand-in for MvvmCross.Platforms.Android.IMvxAndroidGlobals (MvvmCross Android platform).
using Android.Content;

namespace MvvmCross.Platforms.Android
{
    /// <summary>
    /// Process-wide Android values the setup knows.
    /// </summary>
    public interface IMvxAndroidGlobals
    {
        /// <summary>The application's context.</summary>
        Context ApplicationContext { get; }
    }
}
