// Stand-in for Android.Views.InputMethods.ShowFlags.
using System;

namespace Android.Views.InputMethods
{
    /// <summary>
    /// How to show the keyboard.
    /// </summary>
    [Flags]
    public enum ShowFlags
    {
        /// <summary>At the user's request.</summary>
        None = 0,

        /// <summary>Not asked for by the user.</summary>
        Implicit = 1,

        /// <summary>Keep it until hidden explicitly.</summary>
        Forced = 2
    }
}
