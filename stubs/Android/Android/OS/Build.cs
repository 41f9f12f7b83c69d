// Stand-in for Android.OS.Build: what the device says about itself. The values are those of a plain Android 13
// phone; a test may set others.
using System.Security;

namespace Android.OS
{
    /// <summary>
    /// Facts about the device.
    /// </summary>
    public sealed class Build : Java.Lang.Object
    {
        /// <summary>
        /// Model name of the device.
        /// </summary>
        public static string Model { get; set; } = "Generic";

        /// <summary>
        /// Hardware serial number; only privileged apps may read it (Android 10 and later).
        /// </summary>
        public static string GetSerial()
        {
            if (VERSION.SdkInt >= BuildVersionCodes.Q)
                throw new SecurityException("The app may not read the device serial number.");
            return "unknown";
        }

        /// <summary>
        /// Version of the system.
        /// </summary>
        public sealed class VERSION : Java.Lang.Object
        {
            /// <summary>
            /// API level of the system.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;

            /// <summary>
            /// User-visible version of the system.
            /// </summary>
            public static string Release { get; set; } = "13";
        }
    }
}
