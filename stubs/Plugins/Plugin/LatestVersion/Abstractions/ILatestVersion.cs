// Stand-in for Xam.Plugin.LatestVersion's ILatestVersion: compares the installed version with the app store's.
using System.Threading.Tasks;

namespace Plugin.LatestVersion.Abstractions
{
    /// <summary>
    /// App-store version check of the app.
    /// </summary>
    public interface ILatestVersion
    {
        /// <summary>
        /// Version number of the installed app.
        /// </summary>
        string InstalledVersionNumber { get; }

        /// <summary>
        /// True when the store holds no newer version than the installed one.
        /// </summary>
        Task<bool> IsUsingLatestVersion();

        /// <summary>
        /// Version number of the app in the store.
        /// </summary>
        Task<string> GetLatestVersionNumber();

        /// <summary>
        /// Opens the app's page in the store.
        /// </summary>
        Task OpenAppInStore();
    }
}
