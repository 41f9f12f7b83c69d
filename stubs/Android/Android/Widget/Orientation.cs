// Stand-in for Android.Widget.Orientation: direction of a LinearLayout.
namespace Android.Widget
{
    /// <summary>
    /// Direction in which a layout places its children.
    /// </summary>
    public enum Orientation
    {
        /// <summary>Side by side.</summary>
        Horizontal = 0,

        /// <summary>One under the other.</summary>
        Vertical = 1
    }
}
