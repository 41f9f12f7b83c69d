// Stand-in for Android.OS.BuildVersionCodes: the Android API levels.
namespace Android.OS
{
    /// <summary>
    /// Android API levels.
    /// </summary>
    public enum BuildVersionCodes
    {
        /// <summary>Android 4.1.</summary>
        JellyBean = 16,

        /// <summary>Android 5.0.</summary>
        Lollipop = 21,

        /// <summary>Android 6.0.</summary>
        M = 23,

        /// <summary>Android 7.0.</summary>
        N = 24,

        /// <summary>Android 8.0.</summary>
        O = 26,

        /// <summary>Android 9.</summary>
        P = 28,

        /// <summary>Android 10.</summary>
        Q = 29,

        /// <summary>Android 11.</summary>
        R = 30,

        /// <summary>Android 12.</summary>
        S = 31,

        /// <summary>Android 13.</summary>
        Tiramisu = 33
    }
}
