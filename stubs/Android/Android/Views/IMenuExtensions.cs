// Stand-in for Xamarin.Android's IMenuExtensions: string overloads of IMenu.
namespace Android.Views
{
    /// <summary>
    /// String forms of the menu methods.
    /// </summary>
    public static class IMenuExtensions
    {
        /// <summary>
        /// Adds an item with a plain title.
        /// </summary>
        public static IMenuItem Add(this IMenu menu, int groupId, int itemId, int order, string title)
        {
            return menu.Add(groupId, itemId, order, new Java.Lang.String(title));
        }
    }
}
