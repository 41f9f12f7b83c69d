using CyveRo.Mobile.Core.Interfaces;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace CyveRo.Mobile.Core.Helpers
{
    /// <summary>
    /// Gives the device's settings store of the Plugin.Settings library, where MainSettings keeps
    /// its values between runs.
    /// </summary>
    public class SettingsFactory : ISettingsFactory
    {
        public ISettings GetSettings()
        {
            return CrossSettings.Current;
        }
    }
}
