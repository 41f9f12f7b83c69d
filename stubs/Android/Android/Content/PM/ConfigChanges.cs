// Stand-in for Android.Content.PM.ConfigChanges.
using System;

namespace Android.Content.PM
{
    /// <summary>
    /// Configuration changes an activity handles itself.
    /// </summary>
    [Flags]
    public enum ConfigChanges
    {
        /// <summary>Locale.</summary>
        Locale = 4,

        /// <summary>Keyboard.</summary>
        Keyboard = 16,

        /// <summary>Keyboard shown or hidden.</summary>
        KeyboardHidden = 32,

        /// <summary>Orientation.</summary>
        Orientation = 128,

        /// <summary>Screen layout.</summary>
        ScreenLayout = 256,

        /// <summary>Screen size.</summary>
        ScreenSize = 1024
    }
}
