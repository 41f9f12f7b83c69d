// Stand-in for Android.Views.SoftInput: how a window treats the on-screen keyboard.
using System;

namespace Android.Views
{
    /// <summary>
    /// Keyboard state and window adjustment of an activity.
    /// </summary>
    [Flags]
    public enum SoftInput
    {
        /// <summary>The system chooses.</summary>
        StateUnspecified = 0,

        /// <summary>Keep the keyboard as it is.</summary>
        StateUnchanged = 1,

        /// <summary>Hide the keyboard when the window opens.</summary>
        StateHidden = 2,

        /// <summary>Always hide the keyboard when the window gets focus.</summary>
        StateAlwaysHidden = 3,

        /// <summary>Show the keyboard when the window opens.</summary>
        StateVisible = 4,

        /// <summary>Always show the keyboard when the window gets focus.</summary>
        StateAlwaysVisible = 5,

        /// <summary>Resize the window for the keyboard.</summary>
        AdjustResize = 16,

        /// <summary>Pan the window for the keyboard.</summary>
        AdjustPan = 32,

        /// <summary>Leave the window as it is.</summary>
        AdjustNothing = 48
    }
}
