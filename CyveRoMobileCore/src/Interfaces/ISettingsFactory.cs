/*
 * Contract that supplies an ISettings instance from the settings plugin abstractions.
 */
using Plugin.Settings.Abstractions;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ISettingsFactory
    {
        ISettings GetSettings();
    }
}
