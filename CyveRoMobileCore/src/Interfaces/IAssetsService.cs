/*
 * Contract for asset lookups and meter or measure inputs. Most lookups return IList<ObjectId>
 * rather than full assets, and the matching assets are then fetched one at a time through the
 * single-item getters such as GetAssetLight, GetAssetWithChilds or GetAssetLightByCode.
 * GetAssetsLightWhere comes in four overloads that add, in steps, a component filter pair and
 * cancellation. Brand, criticality, family, model, state and intervention line lookups are
 * synchronous, while asset and input operations are Task-based. Meter and measure inputs are saved
 * or deleted against an asset, and SendMetersInput returns a SuccessfullAssetReadableInput.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Enums;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IAssetsService
    {
        /// <summary>
        /// Settable list of component ids that the interface exposes as shared state.
        /// </summary>
        IList<ObjectId> RefComponents { get; set; }

        Task DeleteMeasureInput(BackOfficeAssetMeasureInput input, BackOfficeAsset asset);

        Task DeleteMeterInput(BackOfficeAssetMeterInput input, BackOfficeAsset asset);

        Task<IList<BackOfficeAsset>> GetAscendants(string assetId);

        BackOfficeAssetBrand GetAssetBrand(string id);

        BackOfficeAssetCriticality GetAssetCriticality(string id);

        BackOfficeAssetFamily GetAssetFamily(string id);

        Task<IList<ObjectId>> GetAssetInterventionHistoryLights(string assetId, string searchText, CancellationToken cancellationToken);

        AssetInterventionLine GetAssetInterventionLine(string id);

        Task<BackOfficeAsset> GetAssetLight(string id);

        /// <summary>
        /// entityType is nullable, so a lookup by code can leave the entity type unspecified.
        /// </summary>
        Task<BackOfficeAsset> GetAssetLightByCode(string code, string refBody, EntityType? entityType);

        BackOfficeAssetModel GetAssetModel(string id);

        /// <summary>
        /// Base overload: a text search filtered by body, optional entity type, parent, destination
        /// and the per-body document right flag.
        /// </summary>
        Task<IList<ObjectId>> GetAssetsLightWhere(string search, string refBody, EntityType? entityType, string refParent, AssetDest assetDest, bool documentRightPerBody);

        Task<IList<ObjectId>> GetAssetsLightWhere(string search, string refBody, EntityType? entityType, string refParent, AssetDest assetDest, bool documentRightPerBody, CancellationToken cancellationToken);

        /// <summary>
        /// Adds refComponent together with two flags, isComponentWithOutAsset and
        /// isAssetOrComponent, to the base filter.
        /// </summary>
        Task<IList<ObjectId>> GetAssetsLightWhere(string search, string refBody, EntityType? entityType, string refParent, string refComponent, bool isComponentWithOutAsset, bool isAssetOrComponent, AssetDest assetDest, bool documentRightPerBody);

        /// <summary>
        /// Unlike the four-overload sibling at the base, this one takes a nullable
        /// CancellationToken, so null is a legal argument meaning no token.
        /// </summary>
        Task<IList<ObjectId>> GetAssetsLightWhere(string search, string refBody, EntityType? entityType, string refParent, string refComponent, bool isComponentWithOutAsset, bool isAssetOrComponent, AssetDest assetDest, bool documentRightPerBody, CancellationToken? cancellationToken);

        BackOfficeAssetState GetAssetState(string id);

        Task<IList<BackOfficeAsset>> GetAssetsWithInputs();

        Task<BackOfficeAsset> GetAssetWithChilds(string id);

        Task<string> GetComponentInComponents(string component);

        Task<BackOfficeAssetInterventionInfo> GetInterventionInfo(string assetId);

        /// <summary>
        /// Online variants of GetInterventionInfo, with and without a CancellationToken; the
        /// offline GetInterventionInfo takes no token.
        /// </summary>
        Task<BackOfficeAssetInterventionInfo> GetInterventionInfoOnline(string assetId, CancellationToken cancellationToken);

        Task<BackOfficeAssetInterventionInfo> GetInterventionInfoOnline(string assetId);

        Task<IList<ObjectId>> GetRefComponentsFromAsset(string assetName, string refBody);

        /// <summary>
        /// Same nullable-token convention as the widest GetAssetsLightWhere, with assetDest added
        /// to the two-argument form.
        /// </summary>
        Task<IList<ObjectId>> GetRefComponentsFromAsset(string assetName, string refBody, AssetDest assetDest, CancellationToken? cancellationToken);

        /// <summary>
        /// Synchronous check for inputs, beside the Task-returning GetAssetsWithInputs.
        /// </summary>
        bool HasInput();

        Task<bool> IsAssetHasMeter(string assetId);

        bool IsAssetOnBody(string assetId, string bodyId);

        Task SaveMeasureInput(BackOfficeAssetMeasureInput input, BackOfficeAssetMeasure measure, BackOfficeAsset asset);

        Task SaveMeterInput(BackOfficeAssetMeterInput input, BackOfficeAssetMeter meter, BackOfficeAsset asset);

        Task<SuccessfullAssetReadableInput> SendMetersInput();
    }
}
