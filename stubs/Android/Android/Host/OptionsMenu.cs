// Part of the stand-in device: the options menu of an activity (Android's internal MenuBuilder).
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Java.Lang;

namespace Android.Host
{
    /// <summary>
    /// A menu of items kept in order.
    /// </summary>
    public sealed class OptionsMenu : IMenu
    {
        private readonly List<OptionsMenuItem> items = new List<OptionsMenuItem>();

        /// <summary>
        /// The items, in order.
        /// </summary>
        public IReadOnlyList<OptionsMenuItem> Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// Adds an item (kept sorted by order).
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, ICharSequence title)
        {
            OptionsMenuItem item = new OptionsMenuItem(groupId, itemId, order, title);
            int index = items.FindIndex(i => i.Order > order);
            items.Insert(index < 0 ? items.Count : index, item);
            return item;
        }

        /// <summary>
        /// The item with the id, or null.
        /// </summary>
        public IMenuItem FindItem(int id)
        {
            return items.FirstOrDefault(i => i.ItemId == id);
        }

        /// <summary>
        /// The item at the index.
        /// </summary>
        public IMenuItem GetItem(int index)
        {
            return items[index];
        }

        /// <summary>
        /// Number of items.
        /// </summary>
        public int Size()
        {
            return items.Count;
        }

        /// <summary>
        /// Removes the item with the id.
        /// </summary>
        public void RemoveItem(int id)
        {
            items.RemoveAll(i => i.ItemId == id);
        }

        /// <summary>
        /// Removes every item.
        /// </summary>
        public void Clear()
        {
            items.Clear();
        }
    }
}
