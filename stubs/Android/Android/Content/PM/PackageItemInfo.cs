// Stand-in for Android.Content.PM.PackageItemInfo: an item (e.g. an activity) of a package.
namespace Android.Content.PM
{
    /// <summary>
    /// An item declared by a package.
    /// </summary>
    public class PackageItemInfo : Java.Lang.Object
    {
        /// <summary>
        /// Class name of the item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Package of the item.
        /// </summary>
        public string PackageName { get; set; }
    }
}
