/*
 * Holds the outcome of syncing asset brands: brands to save, brand Ids to delete and bodies to
 * delete. Each list starts empty, and the get-only properties keep the same list instance for the
 * object's lifetime.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetBrands
{
    public class AssetBrandSyncItemResult : ISyncItemResult<BackOfficeAssetBrand>
    {
        public List<string> ToDelete { get; } = new List<string>();

        public List<BackOfficeAssetBrandBody> ToDeleteBodies { get; } = new List<BackOfficeAssetBrandBody>();

        public List<BackOfficeAssetBrand> ToSave { get; } = new List<BackOfficeAssetBrand>();
    }
}
