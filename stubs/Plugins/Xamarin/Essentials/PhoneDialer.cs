// Stand-in for Xamarin.Essentials' PhoneDialer: the device's dialer records the numbers it is asked to call.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens the device's phone dialer.
    /// </summary>
    public static class PhoneDialer
    {
        /// <summary>
        /// False on a device without telephony; a test may set it.
        /// </summary>
        public static bool IsSupported { get; set; } = true;

        /// <summary>
        /// Numbers given to the dialer so far, in order.
        /// </summary>
        public static List<string> Dialed { get; } = new List<string>();

        /// <summary>
        /// Opens the dialer on the number.
        /// </summary>
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            if (!IsSupported)
                throw new FeatureNotSupportedException("This device has no phone dialer.");
            lock (Dialed)
            {
                Dialed.Add(number);
            }
        }
    }
}
