// Stand-in for Android.Widget.IFilterable: an adapter whose items can be filtered by typed text.
namespace Android.Widget
{
    /// <summary>
    /// Has a filter.
    /// </summary>
    public interface IFilterable
    {
        /// <summary>
        /// The filter of the items.
        /// </summary>
        Filter Filter { get; }
    }
}
