// Stand-in for Android.Widget.IListAdapter: an adapter of a list.
namespace Android.Widget
{
    /// <summary>
    /// An adapter whose items may be disabled.
    /// </summary>
    public interface IListAdapter : IAdapter
    {
        /// <summary>
        /// Whether the item at the position can be chosen.
        /// </summary>
        bool IsEnabled(int position);
    }
}
