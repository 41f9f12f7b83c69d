// Stand-in for Android.Widget.IAdapter: the items of an adapter view and the views that show them.
using Android.Database;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Gives items and their views.
    /// </summary>
    public interface IAdapter
    {
        /// <summary>
        /// Number of items.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// True when there is no item.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// The item at the position.
        /// </summary>
        Java.Lang.Object GetItem(int position);

        /// <summary>
        /// Id of the item at the position.
        /// </summary>
        long GetItemId(int position);

        /// <summary>
        /// The view showing the item at the position.
        /// </summary>
        View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>
        /// Starts telling the observer about changes.
        /// </summary>
        void RegisterDataSetObserver(DataSetObserver observer);

        /// <summary>
        /// Stops telling the observer about changes.
        /// </summary>
        void UnregisterDataSetObserver(DataSetObserver observer);
    }
}
