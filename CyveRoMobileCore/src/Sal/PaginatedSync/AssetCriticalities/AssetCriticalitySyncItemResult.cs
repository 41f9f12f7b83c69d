/*
 * Carries the result of syncing asset criticalities: criticalities to save, criticality Ids to
 * delete and bodies to delete. Each list is created empty, and the get-only properties mean
 * callers fill these lists rather than replace them.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetCriticalities
{
    public class AssetCriticalitySyncItemResult : ISyncItemResult<BackOfficeAssetCriticality>
    {
        public List<string> ToDelete { get; } = new List<string>();

        public List<BackOfficeAssetCriticalityBody> ToDeleteBodies { get; } = new List<BackOfficeAssetCriticalityBody>();

        public List<BackOfficeAssetCriticality> ToSave { get; } = new List<BackOfficeAssetCriticality>();
    }
}
