/*
 * Generic contract for a stored entity type: it gets one item by id either synchronously or
 * asynchronously, gets all items, syncs them, and compares an item with a new one through
 * Predicate.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DMA.Common.Interfaces;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ITemplateService<T> where T : class, IBusinessEntity, new()
    {
        Task<T> GetItemByIdAsync(string id);
        T GetItemById(string id);
        Task<List<T>> GetItemsAsync();
        bool Predicate(T item, T newItem);
        Task SyncItemsAsync();
    }
}
