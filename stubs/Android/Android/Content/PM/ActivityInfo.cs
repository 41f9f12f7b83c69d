// Stand-in for Android.Content.PM.ActivityInfo: an activity declared by a package.
namespace Android.Content.PM
{
    /// <summary>
    /// An activity of a package.
    /// </summary>
    public class ActivityInfo : PackageItemInfo
    {
    }
}
