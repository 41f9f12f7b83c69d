// Stand-in for Android.Views.GravityFlags: placement of content in its box.
using System;

namespace Android.Views
{
    /// <summary>
    /// Where content sits in its container.
    /// </summary>
    [Flags]
    public enum GravityFlags
    {
        /// <summary>No gravity.</summary>
        NoGravity = 0,

        /// <summary>Centred horizontally.</summary>
        CenterHorizontal = 1,

        /// <summary>At the left.</summary>
        Left = 3,

        /// <summary>At the right.</summary>
        Right = 5,

        /// <summary>Centred vertically.</summary>
        CenterVertical = 16,

        /// <summary>Centred both ways.</summary>
        Center = 17,

        /// <summary>At the top.</summary>
        Top = 48,

        /// <summary>At the bottom.</summary>
        Bottom = 80
    }
}
