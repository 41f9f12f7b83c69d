// Stand-in for Android.Views.ViewStates: visibility of a view.
namespace Android.Views
{
    /// <summary>
    /// Whether a view shows and takes room.
    /// </summary>
    public enum ViewStates
    {
        /// <summary>Shown.</summary>
        Visible = 0,

        /// <summary>Hidden, still taking room.</summary>
        Invisible = 4,

        /// <summary>Hidden, taking no room.</summary>
        Gone = 8
    }
}
