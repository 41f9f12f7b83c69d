// Stand-in for MvvmCross.Platforms.Android.Binding.Views.IMvxAdapter (MvvmCross Android binding).
using System.Collections;
using Android.Widget;

namespace MvvmCross.Platforms.Android.Binding.Views
{
    /// <summary>
    /// An adapter over a bound list whose rows are layouts bound to their item.
    /// </summary>
    public interface IMvxAdapter : IListAdapter, ISpinnerAdapter
    {
        /// <summary>The items.</summary>
        IEnumerable ItemsSource { get; set; }

        /// <summary>Layout of a row (0: a text view showing the item).</summary>
        int ItemTemplateId { get; set; }

        /// <summary>Layout of a drop-down row (0: a text view showing the item).</summary>
        int DropDownItemTemplateId { get; set; }

        /// <summary>The item at the position.</summary>
        object GetRawItem(int position);

        /// <summary>Position of the item; -1 when absent.</summary>
        int GetPosition(object value);
    }
}
