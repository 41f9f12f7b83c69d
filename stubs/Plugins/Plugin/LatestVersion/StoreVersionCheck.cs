// Stand-in for Xam.Plugin.LatestVersion's Android implementation: there is no app store here, so the store
// holds no newer version unless a test puts one there (StoreVersion).
using System;
using System.Reflection;
using System.Threading.Tasks;
using Plugin.LatestVersion.Abstractions;

namespace Plugin.LatestVersion
{
    /// <summary>
    /// Version check against a store whose published version a test may set.
    /// </summary>
    public class StoreVersionCheck : ILatestVersion
    {
        /// <summary>
        /// Version published in the store; null (the default) means the store has nothing newer than the installed app.
        /// </summary>
        public static string StoreVersion { get; set; }

        /// <summary>
        /// Version of the installed app; by default the version of the program that runs.
        /// </summary>
        public static string InstalledVersion { get; set; } =
            (Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0)).ToString();

        /// <summary>
        /// How many times the store page was opened.
        /// </summary>
        public static int StoreOpenCount { get; set; }

        /// <summary>
        /// Version number of the installed app.
        /// </summary>
        public string InstalledVersionNumber
        {
            get
            {
                return InstalledVersion;
            }
        }

        /// <summary>
        /// True unless the store holds a version above the installed one.
        /// </summary>
        public Task<bool> IsUsingLatestVersion()
        {
            if (string.IsNullOrEmpty(StoreVersion))
                return Task.FromResult(true);
            return Task.FromResult(Version.Parse(StoreVersion) <= Version.Parse(InstalledVersion));
        }

        /// <summary>
        /// The store's version, or the installed one when the store has none.
        /// </summary>
        public Task<string> GetLatestVersionNumber()
        {
            return Task.FromResult(string.IsNullOrEmpty(StoreVersion) ? InstalledVersion : StoreVersion);
        }

        /// <summary>
        /// Records that the store page was opened.
        /// </summary>
        public Task OpenAppInStore()
        {
            StoreOpenCount++;
            return Task.CompletedTask;
        }
    }
}
