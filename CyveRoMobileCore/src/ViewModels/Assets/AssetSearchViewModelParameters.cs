/*
 * Carries the asset-specific filters and the result destination that AssetSearchViewModel passes
 * to the asset service.
 */
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Core.ViewModels.Assets
{
    public class AssetSearchViewModelParameters : ItemSearchViewModelParameters
    {
        public bool DocumentRightsPerBody { get; set; }

        public EntityType? EntityType { get; set; }

        public bool IsAssetOrComponent { get; set; }

        public bool IsComponentWithOutAsset { get; set; }

        public string RefComponent { get; set; }

        public string RefParent { get; set; }

        /// <summary>
        /// By default, search results are returned to work requests and work orders instead of
        /// being shown as the asset list.
        /// </summary>
        public AssetDest AssetDest { get; set; } = AssetDest.IsForWorkRequestAndWorkOrder;
    }
}
