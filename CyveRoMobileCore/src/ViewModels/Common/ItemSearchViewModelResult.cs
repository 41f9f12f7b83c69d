/*
 * Pairs a business entity found by a search with a flag, false by default, marking it fake.
 */
namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public class ItemSearchViewModelResult<TItem>
        where TItem : class, DMA.Common.Interfaces.IBusinessEntity, new()
    { 

       
        public TItem Item { get; set; }

        public bool IsFake { get; set; } = false;
    }
}
