// Stand-in for Android.Widget.PackedPositionType: what a packed position of an expandable list points at.
namespace Android.Widget
{
    /// <summary>
    /// Kind of a packed position.
    /// </summary>
    public enum PackedPositionType
    {
        /// <summary>A group.</summary>
        Group = 0,

        /// <summary>A child of a group.</summary>
        Child = 1,

        /// <summary>Nothing.</summary>
        Null = 2
    }
}
