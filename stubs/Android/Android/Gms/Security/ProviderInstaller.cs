// Stand-in for Android.Gms.Security.ProviderInstaller: updates the device's security provider (TLS). The stand-in
// device uses .NET's TLS, which is current, so there is nothing to install.
using Android.Content;

namespace Android.Gms.Security
{
    /// <summary>
    /// Keeps the security provider up to date.
    /// </summary>
    public class ProviderInstaller : Java.Lang.Object
    {
        /// <summary>
        /// Installs a newer security provider when the device's is outdated.
        /// </summary>
        public static void InstallIfNeeded(Context context)
        {
        }
    }
}
