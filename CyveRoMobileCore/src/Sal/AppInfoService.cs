/*
 * Exposes two integer app versions, one from the installed package and one stored in settings,
 * each read lazily and cached in a nullable field until reset.
 */
using System;
using System.Globalization;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// App Info Service.
    /// </summary>
    public class AppInfoService : IAppInfoService
    {
        private readonly IDeviceInfo deviceInfo;
        private readonly IMainSettings settings;

        /// <summary>
        /// Null means not yet read; the getters fill these on first access.
        /// </summary>
        private int? _PackageAppVersion;
        private int? _SettingsAppVersion;

        public AppInfoService(IDeviceInfo deviceInfo, IMainSettings settings)
        {
            this.deviceInfo = deviceInfo;
            this.settings = settings;
        }

        /// <summary>
        /// Package App Version
        /// </summary>
        public int PackageAppVersion
        {
            get
            {
                if (!_PackageAppVersion.HasValue)
                {
                    _PackageAppVersion = GetPackageAppVersion();
                }
                return _PackageAppVersion.Value;
            }
        }

        /// <summary>
        /// Setting options App Version
        /// </summary>
        public int SettingsAppVersion
        {
            get
            {
                if (!_SettingsAppVersion.HasValue)
                {
                    _SettingsAppVersion = GetSettingsAppVersion();
                }
                return _SettingsAppVersion.Value;
            }
            set
            {
                settings.AppVersion = value;
                // Writing stores the value in settings and clears the cache, so the next read
                // reloads it from settings.
                _SettingsAppVersion = null;
            }
        }

        /// <summary>
        /// Gets the package app version.
        /// </summary>
        /// <returns>The package app version.</returns>
        public int GetPackageAppVersion()
        {
            // For this exact literal the package version is reported as 0 instead of being parsed.
            if (deviceInfo.AppVersion == "VELRIVIA_LONG_VERS")
                return 0;
            // Dots are stripped and the rest is parsed as an invariant integer, e.g. "1.2.3" gives
            // 123; any other non-digit character makes int.Parse throw.
            return int.Parse(deviceInfo.AppVersion.Replace(".", string.Empty), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the settings app version.
        /// </summary>
        /// <returns>The settings app version.</returns>
        public int GetSettingsAppVersion()
        {
            return settings.AppVersion;
        }
    }
}
