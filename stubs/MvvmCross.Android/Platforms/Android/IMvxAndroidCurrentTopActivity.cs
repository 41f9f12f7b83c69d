// Stand-in for MvvmCross.Platforms.Android.IMvxAndroidCurrentTopActivity (MvvmCross Android platform).
using Android.App;

namespace MvvmCross.Platforms.Android
{
    /// <summary>
    /// The activity on top, kept from the activities' lifecycle.
    /// </summary>
    public interface IMvxAndroidCurrentTopActivity
    {
        /// <summary>The activity most recently created, started or resumed that is not destroyed; null when none.</summary>
        Activity Activity { get; }
    }
}
