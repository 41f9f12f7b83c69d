// Stand-in for MvvmCross.DroidX.RecyclerView.ItemTemplates.MvxDefaultTemplateSelector (MvvmCross RecyclerView).
namespace MvvmCross.DroidX.RecyclerView.ItemTemplates
{
    /// <summary>
    /// One layout (the list's MvxItemTemplate) for every item.
    /// </summary>
    public class MvxDefaultTemplateSelector : IMvxTemplateSelector
    {
        /// <summary>A selector of the layout.</summary>
        public MvxDefaultTemplateSelector(int itemTemplateId)
        {
            ItemTemplateId = itemTemplateId;
        }

        /// <inheritdoc />
        public int ItemTemplateId { get; set; }

        /// <inheritdoc />
        public int GetItemViewType(object forItemObject)
        {
            return 0;
        }

        /// <inheritdoc />
        public int GetItemLayoutId(int fromViewType)
        {
            return ItemTemplateId;
        }
    }
}
