/*
 * Exposes a read-only package version and a settable settings version, both ints.
 */
namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IAppInfoService
    {
        int PackageAppVersion { get; }
        int SettingsAppVersion { get; set; }
    }

}
