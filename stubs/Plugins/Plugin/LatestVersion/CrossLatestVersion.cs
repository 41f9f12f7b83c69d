// Stand-in for Xam.Plugin.LatestVersion's CrossLatestVersion: gives the app-store version check.
using Plugin.LatestVersion.Abstractions;

namespace Plugin.LatestVersion
{
    /// <summary>
    /// Entry point of the version-check plug-in.
    /// </summary>
    public static class CrossLatestVersion
    {
        private static readonly ILatestVersion current = new StoreVersionCheck();

        /// <summary>
        /// The version check of this device.
        /// </summary>
        public static ILatestVersion Current
        {
            get
            {
                return current;
            }
        }
    }
}
