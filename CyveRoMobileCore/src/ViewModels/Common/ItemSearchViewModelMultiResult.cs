/*
 * Search result that holds a list of picked items plus an IsFake flag; the list starts empty
 * rather than null.
 */
using System.Collections.Generic;
using DMA.Common.Interfaces;

namespace CyveRo.Mobile.Core.ViewModels.Common;

public class ItemSearchViewModelMultiResult<TItem> : IItemSearchResult<TItem>
    where TItem : class, IBusinessEntity, new()
{
    private List<TItem> items = new List<TItem>();

    public bool IsFake { get; set; }
    public List<TItem> Items => items;

    private void SetItems(List<TItem> items)
    {
        this.items = items;
    }
}
