using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Reference list of T kept on the device: read from the local database, and replaced by the
    /// back office's list on sync. Items are matched with Predicate, compared with the comparison
    /// service and merged with the sync service, so only changed rows are written.
    /// </summary>
    public class TemplateService<T> : ITemplateService<T> where T : class, IBusinessEntity, new()
    {
        private readonly IBackOfficeComparisonService<T> backOfficeComparisonService;
        private readonly IBackOfficeComFactory boComFact;
        private readonly IDBService db;
        private readonly ISyncService<T> syncService;

        public TemplateService(IDBService db, IBackOfficeComFactory boComFact, ISyncService<T> syncService, IBackOfficeComparisonService<T> backOfficeComparisonService)
        {
            this.db = db;
            this.boComFact = boComFact;
            this.syncService = syncService;
            this.backOfficeComparisonService = backOfficeComparisonService;
        }

        /// <summary>
        /// The stored item with that id, or null.
        /// </summary>
        public T GetItemById(string id)
        {
            return db.GetItem<T>(id);
        }

        /// <summary>
        /// The stored item with that id, or null.
        /// </summary>
        public Task<T> GetItemByIdAsync(string id)
        {
            return db.GetItemAsync<T>(id);
        }

        /// <summary>
        /// Every stored item.
        /// </summary>
        public Task<List<T>> GetItemsAsync()
        {
            return db.GetItemsAsync<T>();
        }

        /// <summary>
        /// Tells whether a stored item and an item from the back office are the same record; by
        /// default they are when their ids are equal.
        /// </summary>
        public virtual bool Predicate(T item, T newItem)
        {
            return StringHelper.StringAreBackOfficeEqual(item.Id, newItem.Id);
        }

        /// <summary>
        /// Downloads the back office's list and makes the stored list equal to it: new items are
        /// added, changed ones are merged into the stored item and saved, and stored items the back
        /// office no longer sends are deleted. A null answer leaves the stored list untouched.
        /// </summary>
        public async Task SyncItemsAsync()
        {
            List<T> newItems = await boComFact.GetBOComService().GetItemsAsync<T>();
            if (newItems == null)
            {
                return;
            }

            List<T> storedItems = await db.GetItemsAsync<T>();
            var toSave = new List<T>();
            foreach (T newItem in newItems)
            {
                T storedItem = storedItems.FirstOrDefault(x => Predicate(x, newItem));
                if (storedItem == null)
                {
                    toSave.Add(newItem);
                    continue;
                }

                storedItems.Remove(storedItem);
                if (!backOfficeComparisonService.IsEqual(storedItem, newItem))
                {
                    syncService.SyncBaseProperties(newItem, storedItem);
                    toSave.Add(storedItem);
                }
            }

            if (storedItems.Any())
            {
                await db.DeleteItemsAsync(storedItems);
            }

            if (toSave.Any())
            {
                await db.SaveItemsAsync(toSave);
            }
        }
    }
}
