// Stand-in for Android.Views.ShowAsAction: how a menu item shows in the action bar.
using System;

namespace Android.Views
{
    /// <summary>
    /// Placement of a menu item in the action bar.
    /// </summary>
    [Flags]
    public enum ShowAsAction
    {
        /// <summary>Only in the overflow menu.</summary>
        Never = 0,

        /// <summary>In the bar if there is room.</summary>
        IfRoom = 1,

        /// <summary>Always in the bar.</summary>
        Always = 2,

        /// <summary>With its title.</summary>
        WithText = 4
    }
}
