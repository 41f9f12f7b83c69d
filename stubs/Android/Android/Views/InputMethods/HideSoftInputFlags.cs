// Stand-in for Android.Views.InputMethods.HideSoftInputFlags.
using System;

namespace Android.Views.InputMethods
{
    /// <summary>
    /// How to hide the keyboard.
    /// </summary>
    [Flags]
    public enum HideSoftInputFlags
    {
        /// <summary>Hide it.</summary>
        None = 0,

        /// <summary>Only if shown implicitly.</summary>
        ImplicitOnly = 1,

        /// <summary>Unless shown forced.</summary>
        NotAlways = 2
    }
}
