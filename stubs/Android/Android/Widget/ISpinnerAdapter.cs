// Stand-in for Android.Widget.ISpinnerAdapter: an adapter of a drop-down.
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// An adapter that also gives drop-down views.
    /// </summary>
    public interface ISpinnerAdapter : IAdapter
    {
        /// <summary>
        /// The view of the item in the open drop-down.
        /// </summary>
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }
}
