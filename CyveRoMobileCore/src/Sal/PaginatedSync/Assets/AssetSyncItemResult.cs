/*
 * Collects the outcome of one asset sync pass: the child records removed from a target asset
 * (bodies, files, measures, meters and their inputs), plus a list of assets to save and a list of
 * string keys to delete. Every list is get-only and starts empty, so callers add to it rather than
 * replace it. AssetSyncService.SyncBaseProperties hands each typed delete list to the matching
 * child sync step.
 */
using System.Collections.Generic;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Assets
{
    public class AssetSyncItemResult : ISyncItemResult<BackOfficeAsset>
    {

#region ToDelete

        public List<string> ToDelete { get; } = new List<string>();
        
        public List<BackOfficeAssetBody> ToDeleteBodies { get; } = new List<BackOfficeAssetBody>();

        public List<BackOfficeAssetFile> ToDeleteFiles { get; } = new List<BackOfficeAssetFile>();
        
        public List<BackOfficeAssetMeasure> ToDeleteMeasures { get; } = new List<BackOfficeAssetMeasure>();

        public List<BackOfficeAssetMeasureInput> ToDeleteMeasureInputs { get; } = new List<BackOfficeAssetMeasureInput>();

        public List<BackOfficeAssetMeter> ToDeleteMeters { get; } = new List<BackOfficeAssetMeter>();

        public List<BackOfficeAssetMeterInput> ToDeleteMeterInputs { get; } = new List<BackOfficeAssetMeterInput>();

#endregion


#region ToSave

        public List<BackOfficeAsset> ToSave { get; } = new List<BackOfficeAsset>();
        
#endregion
        
    }
}
