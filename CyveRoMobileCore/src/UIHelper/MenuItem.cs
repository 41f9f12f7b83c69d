/*
 * Models one menu entry with display text, image names, a menu type and enabled and collapsed
 * flags, and owns a list of child entries, so menus form a tree. Enumerating an item yields its
 * children, and equality and hashing rest on the menu type alone.
 */
using System.Collections;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.UIHelper
{
    public class MenuItem : ITableSection, IEnumerable<MenuItem>
    {
        List<MenuItem> childs = new List<MenuItem>();
        public MenuItem()
        {
            Enabled = true;
            IsCollapsed = true;
        }

        /// <summary>
        /// Exposes the same list the enumerator walks, so items added here appear when iterating.
        /// </summary>
        public IList Childs
        {
            get
            {
                return childs;
            }
        }

        public bool Enabled { get; set; }

        public bool IsCollapsed { get; set; }

        public string MenuImageName { get; set; }
        public string MenuImageSelectedName { get; set; }

        public string MenuText { get; set; }

        public MenuType MenuType { get; set; }

        public override bool Equals(object obj)
        {
            var item = obj as MenuItem;
            // Two items with equal MenuType are equal even if their text, images or children
            // differ.
            if (item != null)
                return MenuType == item.MenuType;
            return false;
        }

        public IEnumerator<MenuItem> GetEnumerator()
        {
            // Yields only direct children, not the item itself or deeper levels.
            return (IEnumerator<MenuItem>)childs.GetEnumerator();
        }

        public override int GetHashCode()
        {
            return MenuType.GetHashCode();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
