// Stand-in for Xamarin.Essentials' Vibration: the device counts the vibrations it is asked for.
namespace Xamarin.Essentials
{
    /// <summary>
    /// Makes the device vibrate.
    /// </summary>
    public static class Vibration
    {
        /// <summary>
        /// False on a device without vibrator; a test may set it.
        /// </summary>
        public static bool IsSupported { get; set; } = true;

        /// <summary>
        /// How many times the device vibrated.
        /// </summary>
        public static int Count { get; set; }

        /// <summary>
        /// Vibrates for the default length.
        /// </summary>
        public static void Vibrate()
        {
            if (!IsSupported)
                throw new FeatureNotSupportedException("This device has no vibrator.");
            Count++;
        }
    }
}
