/*
 * Contract for app update settings: a target version, a plugin switch, and two update URIs.
 */
using System;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IPlatformService
    {
        string TargetVersion { get; set; }
        bool UseLatestVersionPlugin { get; set; }

        Uri AppStoreDmaUrl();
        Uri PackageUpdateUrl();
    }
}
