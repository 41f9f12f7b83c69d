// Stand-in for Android.Content.PM.PackageInfo: facts about an installed package.
namespace Android.Content.PM
{
    /// <summary>
    /// An installed package.
    /// </summary>
    public class PackageInfo : Java.Lang.Object
    {
        /// <summary>
        /// Name of the package.
        /// </summary>
        public string PackageName { get; set; }

        /// <summary>
        /// User-visible version.
        /// </summary>
        public string VersionName { get; set; }
    }
}
