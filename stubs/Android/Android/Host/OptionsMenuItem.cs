// Part of the stand-in device: an item of an options menu (Android's internal MenuItemImpl).
using Android.Views;
using Java.Lang;

namespace Android.Host
{
    /// <summary>
    /// A menu item keeping its state.
    /// </summary>
    public sealed class OptionsMenuItem : IMenuItem
    {
        /// <summary>
        /// Creates the item.
        /// </summary>
        public OptionsMenuItem(int groupId, int itemId, int order, ICharSequence title)
        {
            GroupId = groupId;
            ItemId = itemId;
            Order = order;
            TitleFormatted = title;
        }

        /// <summary>Id of the item.</summary>
        public int ItemId { get; }

        /// <summary>Group of the item.</summary>
        public int GroupId { get; }

        /// <summary>Sort order.</summary>
        public int Order { get; }

        /// <summary>Title.</summary>
        public ICharSequence TitleFormatted { get; }

        /// <summary>Custom view, or null.</summary>
        public View ActionView { get; private set; }

        /// <summary>How it shows in the action bar.</summary>
        public ShowAsAction ShowAsAction { get; private set; }

        /// <summary>Whether it is shown.</summary>
        public bool IsVisible { get; private set; } = true;

        /// <summary>Whether it can be chosen.</summary>
        public bool IsEnabled { get; private set; } = true;

        /// <summary>Sets the custom view.</summary>
        public IMenuItem SetActionView(View view)
        {
            ActionView = view;
            return this;
        }

        /// <summary>Sets how it shows in the action bar.</summary>
        public void SetShowAsAction(ShowAsAction actionEnum)
        {
            ShowAsAction = actionEnum;
        }

        /// <summary>Shows or hides it.</summary>
        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return this;
        }

        /// <summary>Enables or disables it.</summary>
        public IMenuItem SetEnabled(bool enabled)
        {
            IsEnabled = enabled;
            return this;
        }
    }
}
