// Stand-in for Xamarin.Essentials' PermissionStatus.
namespace Xamarin.Essentials
{
    /// <summary>
    /// State of a runtime permission.
    /// </summary>
    public enum PermissionStatus
    {
        /// <summary>Not known yet.</summary>
        Unknown = 0,

        /// <summary>Refused by the user.</summary>
        Denied = 1,

        /// <summary>Turned off on the device.</summary>
        Disabled = 2,

        /// <summary>Given by the user.</summary>
        Granted = 3,

        /// <summary>Restricted.</summary>
        Restricted = 4
    }
}
