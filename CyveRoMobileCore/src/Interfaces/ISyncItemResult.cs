/*
 * Contract for the outcome of a sync: a list of entities to save and a list of strings to delete.
 */
using System.Collections.Generic;
using DMA.Common.Interfaces;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ISyncItemResult<TItem> where TItem : IBusinessEntity
    {
        List<string> ToDelete { get; }
        List<TItem> ToSave { get; }
    }
}
