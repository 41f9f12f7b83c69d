// Stand-in for Android.Content.PM.ScreenOrientation.
namespace Android.Content.PM
{
    /// <summary>
    /// Orientation an activity asks for.
    /// </summary>
    public enum ScreenOrientation
    {
        /// <summary>The system chooses.</summary>
        Unspecified = -1,

        /// <summary>Wide.</summary>
        Landscape = 0,

        /// <summary>Tall.</summary>
        Portrait = 1,

        /// <summary>The user's preference.</summary>
        User = 2,

        /// <summary>Follows the sensor.</summary>
        Sensor = 4,

        /// <summary>Ignores the sensor.</summary>
        Nosensor = 5
    }
}
