using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Local lookups of back-office stores. The default store of a body is its "Store" default
    /// value; the last used store is kept in the settings. The light forms leave the store's
    /// bodies unloaded; the default and last used stores come with them.
    /// </summary>
    public class StoreService : IStoreService
    {
        private readonly IDBService dbService;
        private readonly IMainSettings settings;

        public StoreService(IDBService dbService, IMainSettings settings)
        {
            this.dbService = dbService;
            this.settings = settings;
        }

        public async Task<BackOfficeStore> GetDefaultOrLastUsedStore(string refBody = null)
            => await GetDefaultStore(refBody) ?? await GetLastUsedStore();

        /// <summary>
        /// The default store of the first body, in the list's order, that has one; without bodies,
        /// the default store of any body. The last used store when none is found.
        /// </summary>
        public async Task<BackOfficeStore> GetDefaultOrLastUsedStore(IList<string> bodiesId)
        {
            if (bodiesId == null || bodiesId.Count == 0)
                return await GetDefaultOrLastUsedStore((string)null);

            foreach (var bodyId in bodiesId)
            {
                var store = await GetDefaultStore(bodyId);
                if (store != null)
                    return store;
            }

            return await GetLastUsedStore();
        }

        /// <summary>
        /// Null when the body has no default store, or when that store is not on the device.
        /// </summary>
        public async Task<BackOfficeStore> GetDefaultStore(string refBody = null)
            => await GetStoreWithChildsOrNull(dbService.GetPartionnedDefaultUserStoreId(refBody));

        /// <summary>
        /// Null when no store was recorded, or when that store is no longer on the device.
        /// </summary>
        public async Task<BackOfficeStore> GetLastUsedStore() => await GetStoreWithChildsOrNull(settings.LastUsedStore);

        public async Task<BackOfficeStore> GetStoreLight(string id) => await dbService.GetItemAsync<BackOfficeStore>(id);

        public async Task<BackOfficeStore> GetStoreLightByCode(string code, string refBody)
        {
            if (string.IsNullOrEmpty(code))
                return null;

            return await dbService.GetStoreLightByCode(code, refBody);
        }

        public async Task<IList<ObjectId>> GetStoreLightWhere(string search, IList<string> bodyIds, bool? stockManagement, string partId)
            => await dbService.GetStoreLightWhere(search, bodyIds, stockManagement, partId);

        public async Task<BackOfficeStore> GetStoreWithChilds(string id) => await dbService.GetStoreWithChilds(id);

        /// <summary>
        /// A store, or a body, that is not given sets no limit, so the answer is then true.
        /// </summary>
        public bool IsStoreOnBody(string storeId, string bodyId)
            => string.IsNullOrEmpty(storeId) || string.IsNullOrEmpty(bodyId)
               || dbService.GetItemsCountWhere<BackOfficeStoreBody>(x => x.StoreId == storeId && x.RefBody == bodyId) > 0;

        /// <summary>
        /// An empty store forgets the last used one.
        /// </summary>
        public void SetLastStore(string store)
        {
            settings.LastUsedStore = store;
        }

        private async Task<BackOfficeStore> GetStoreWithChildsOrNull(string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;

            return await GetStoreWithChilds(id);
        }
    }
}
