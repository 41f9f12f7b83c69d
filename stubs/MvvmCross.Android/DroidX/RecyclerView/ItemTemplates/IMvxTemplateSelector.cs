// Stand-in for MvvmCross.DroidX.RecyclerView.ItemTemplates.IMvxTemplateSelector (MvvmCross RecyclerView).
namespace MvvmCross.DroidX.RecyclerView.ItemTemplates
{
    /// <summary>
    /// Chooses a row layout per item: the item gives a view type, the view type a layout.
    /// </summary>
    public interface IMvxTemplateSelector
    {
        /// <summary>The layout of the list (MvxItemTemplate).</summary>
        int ItemTemplateId { get; set; }

        /// <summary>The view type of the item.</summary>
        int GetItemViewType(object forItemObject);

        /// <summary>The layout of the view type.</summary>
        int GetItemLayoutId(int fromViewType);
    }
}
