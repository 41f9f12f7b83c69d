/*
 * Search result that holds one picked item, which may be null, plus an IsFake flag.
 */
using DMA.Common.Interfaces;

namespace CyveRo.Mobile.Core.ViewModels.Common;

public class ItemSearchViewModelSingleResult<TItem> : IItemSearchResult<TItem>
    where TItem : class, IBusinessEntity, new()
{
    public bool IsFake { get; set; }
    public TItem? Item { get; set; }
}
