// Stand-in for Android.Content.PM.Permission: the state of a runtime permission.
namespace Android.Content.PM
{
    /// <summary>
    /// Whether a permission is granted.
    /// </summary>
    public enum Permission
    {
        /// <summary>Refused.</summary>
        Denied = -1,

        /// <summary>Given.</summary>
        Granted = 0
    }
}
