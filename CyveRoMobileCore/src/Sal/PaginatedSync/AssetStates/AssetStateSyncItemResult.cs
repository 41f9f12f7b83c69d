/*
 * Holds the writes from an asset-state sync: states to save, state Ids to delete and bodies to
 * delete, each a get-only list that starts empty.
 */
using System.Collections.Generic;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetStates
{
    public class AssetStateSyncItemResult : ISyncItemResult<BackOfficeAssetState>
    {
        public List<string> ToDelete { get; } = new List<string>();

        public List<BackOfficeAssetStateBody> ToDeleteBodies { get; } = new List<BackOfficeAssetStateBody>();

        public List<BackOfficeAssetState> ToSave { get; } = new List<BackOfficeAssetState>();
    }
}
