// Stand-in for Android.Views.IMenu: an options menu.
using Java.Lang;

namespace Android.Views
{
    /// <summary>
    /// A menu of items.
    /// </summary>
    public interface IMenu
    {
        /// <summary>
        /// Adds an item.
        /// </summary>
        IMenuItem Add(int groupId, int itemId, int order, ICharSequence title);

        /// <summary>
        /// The item with the id, or null.
        /// </summary>
        IMenuItem FindItem(int id);

        /// <summary>
        /// The item at the index.
        /// </summary>
        IMenuItem GetItem(int index);

        /// <summary>
        /// Number of items.
        /// </summary>
        int Size();

        /// <summary>
        /// Removes the item with the id.
        /// </summary>
        void RemoveItem(int id);

        /// <summary>
        /// Removes every item.
        /// </summary>
        void Clear();
    }
}
