/*
 * Lazily obtains an ILatestVersion from a subclass hook and uses it to open the app's store page.
 * MainLatestVersion calls GetAppLatestVersion on first use and reuses the result.
 * CyveRoMobileLatestVersion supplies the plugin's CrossLatestVersion.Current instance.
 */
using System.Threading.Tasks;
using Plugin.LatestVersion;
using Plugin.LatestVersion.Abstractions;

namespace CyveRo.Mobile.Core.Helpers
{
    public class CyveRoMobileLatestVersion : MainLatestVersion
    {
        protected override ILatestVersion GetAppLatestVersion()
        {
            return CrossLatestVersion.Current;
        }
    }

    public abstract class MainLatestVersion : IMainLatestVersion
    {
        private ILatestVersion appLatestVersion;

        private ILatestVersion AppLatestVersion
        {
            get
            {
                // A null result is not kept, so the hook runs again on the next access.
                if (appLatestVersion == null) appLatestVersion = GetAppLatestVersion();

                return appLatestVersion;
            }
        }

        public virtual async Task OpenAppInStore()
        {
            await AppLatestVersion.OpenAppInStore();
        }

        protected abstract ILatestVersion GetAppLatestVersion();
    }
}
