/*
 * Holds the writes from an asset-model sync: models to save, model Ids to delete and bodies to
 * delete, each a get-only list that starts empty.
 */
using System.Collections.Generic;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetModels
{
    public class AssetModelSyncItemResult : ISyncItemResult<BackOfficeAssetModel>
    {
        public List<string> ToDelete { get; } = new List<string>();

        public List<BackOfficeAssetModelBody> ToDeleteBodies { get; } = new List<BackOfficeAssetModelBody>();

        public List<BackOfficeAssetModel> ToSave { get; } = new List<BackOfficeAssetModel>();
    }
}
