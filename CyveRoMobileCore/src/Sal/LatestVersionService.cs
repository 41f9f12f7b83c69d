using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using Plugin.LatestVersion;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Offers the app update once the back office has been found newer than the app: the app's
    /// store page opens when the store holds a newer version than the installed one.
    /// </summary>
    public class LatestVersionService : ILatestVersionService
    {
        private readonly ILogsService logsService;
        private readonly IMainLatestVersion mainLatestVersion;

        public LatestVersionService(IMainLatestVersion mainLatestVersion, ILogsService logsService)
        {
            this.mainLatestVersion = mainLatestVersion;
            this.logsService = logsService;
        }

        public async Task ProposingUpdate(Product productName)
        {
            if (await CrossLatestVersion.Current.IsUsingLatestVersion())
            {
                await logsService.AddLogAsync("No newer version of the app in the store for " + productName);
                return;
            }

            await mainLatestVersion.OpenAppInStore();
        }
    }
}
