// Stand-in for Android.Views.IMenuItem: an entry of an options menu.
using Java.Lang;

namespace Android.Views
{
    /// <summary>
    /// An item of a menu.
    /// </summary>
    public interface IMenuItem
    {
        /// <summary>
        /// Id of the item.
        /// </summary>
        int ItemId { get; }

        /// <summary>
        /// Group of the item.
        /// </summary>
        int GroupId { get; }

        /// <summary>
        /// Sort order of the item.
        /// </summary>
        int Order { get; }

        /// <summary>
        /// Title of the item.
        /// </summary>
        ICharSequence TitleFormatted { get; }

        /// <summary>
        /// Custom view shown for the item in the action bar, or null.
        /// </summary>
        View ActionView { get; }

        /// <summary>
        /// Whether the item is shown.
        /// </summary>
        bool IsVisible { get; }

        /// <summary>
        /// Whether the item can be chosen.
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Sets the custom view of the item.
        /// </summary>
        IMenuItem SetActionView(View view);

        /// <summary>
        /// Sets how the item shows in the action bar.
        /// </summary>
        void SetShowAsAction(ShowAsAction actionEnum);

        /// <summary>
        /// Shows or hides the item.
        /// </summary>
        IMenuItem SetVisible(bool visible);

        /// <summary>
        /// Enables or disables the item.
        /// </summary>
        IMenuItem SetEnabled(bool enabled);
    }
}
