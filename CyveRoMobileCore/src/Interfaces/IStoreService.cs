/*
 * Contract for store lookups: it finds the default store, the last used one, or either of them, by
 * one body or a list of bodies. It also offers light, search and with-children lookups, a body
 * membership check, and SetLastStore to record a store.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IStoreService
    {
        /// <summary>
        /// refBody defaults to null, so this lookup and GetDefaultStore can be called without a
        /// body.
        /// </summary>
        Task<BackOfficeStore> GetDefaultOrLastUsedStore(string refBody = null);
        Task<BackOfficeStore> GetDefaultOrLastUsedStore(IList<string> bodiesId);
        Task<BackOfficeStore> GetDefaultStore(string refBody = null);
        Task<BackOfficeStore> GetLastUsedStore();
        Task<BackOfficeStore> GetStoreLight(string id);
        Task<BackOfficeStore> GetStoreLightByCode(string code, string refBody);
        /// <summary>
        /// stockManagement and partId default to null, so a search needs only the text and the body
        /// ids.
        /// </summary>
        Task<IList<ObjectId>> GetStoreLightWhere(string search, IList<string> bodyIds, bool? stockManagement = null, string partId = null);
        Task<BackOfficeStore> GetStoreWithChilds(string id);
        bool IsStoreOnBody(string storeId, string bodyId);
        void SetLastStore(string store);
    }
}
