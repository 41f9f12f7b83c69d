// Stand-in for Android.Provider.Settings: the device's system settings.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Provider
{
    /// <summary>
    /// System settings.
    /// </summary>
    public sealed class Settings : Java.Lang.Object
    {
        /// <summary>
        /// Secure settings (read-only for apps).
        /// </summary>
        public sealed class Secure : Java.Lang.Object
        {
            /// <summary>Name of the device's app-scoped id.</summary>
            public const string AndroidId = "android_id";

            /// <summary>
            /// The settings' values; the device id is made once per run.
            /// </summary>
            public static Dictionary<string, string> Values { get; } = new Dictionary<string, string>
            {
                [AndroidId] = Guid.NewGuid().ToString("N").Substring(0, 16),
            };

            /// <summary>
            /// The value of the setting, or null.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                return Values.TryGetValue(name, out string value) ? value : null;
            }
        }
    }
}
