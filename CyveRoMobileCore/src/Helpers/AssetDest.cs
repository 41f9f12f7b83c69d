/*
 * Three-valued selector that IAssetsService asset lookups receive as their assetDest argument.
 */
namespace CyveRo.Mobile.Core.Helpers
{
    public enum AssetDest
    {
        IsForWorkRequestAndWorkOrder,
        IsForAssetList,
        IsForMeterList
    }
}
