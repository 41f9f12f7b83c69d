using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Stores
{
    public class StoreSyncItemResult : ISyncItemResult<BackOfficeStore>
    {
        /// <summary>
        /// Ids of stores to remove locally; the lists are created once and never replaced, so
        /// callers only add to them.
        /// </summary>
        public List<string> ToDelete { get; } = new List<string>();

        /// <summary>
        /// Body rows detached from a store during sync, collected for the caller to delete.
        /// </summary>
        public List<BackOfficeStoreBody> ToDeleteBodies { get; } = new List<BackOfficeStoreBody>();

        public List<BackOfficeStore> ToSave { get; } = new List<BackOfficeStore>();
    }
}
