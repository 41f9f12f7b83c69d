using System.Threading.Tasks;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal.Update
{
    /// <summary>
    /// The first step of the app start: brings the database to the current schema, then, when
    /// the installed app is another version than the one last started, records the new version
    /// and asks the home screen to tell the user the update succeeded (not on the first launch).
    /// </summary>
    public class UpgradeService : IUpgradeService
    {
        /// <summary>
        /// Version kept in the settings before any start has recorded one.
        /// </summary>
        private const int NoVersion = -1;

        private readonly IAppInfoService appInfoService;
        private readonly IFluentMigrationService fluentMigrationService;
        private readonly IMainSettings settings;

        public UpgradeService(IFluentMigrationService fluentMigrationService, IAppInfoService appInfoService, IMainSettings settings)
        {
            this.fluentMigrationService = fluentMigrationService;
            this.appInfoService = appInfoService;
            this.settings = settings;
        }

        public async Task Upgrade()
        {
            await fluentMigrationService.DoMigrations();

            var packageAppVersion = appInfoService.PackageAppVersion;
            var settingsAppVersion = appInfoService.SettingsAppVersion;
            if (settingsAppVersion != packageAppVersion)
            {
                if (settingsAppVersion != NoVersion)
                    settings.MustShowAfterUpgradeWarning = true;
                appInfoService.SettingsAppVersion = packageAppVersion;
            }
        }
    }
}
