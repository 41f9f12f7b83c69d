/*
 * Navigation argument for AssetTreeViewModel, carrying either an asset id or an already joined
 * tree string.
 */
namespace CyveRo.Mobile.Core.ViewModels
{
    public class AssetTreeViewModelParameter
    {
        public string AssetId { get; set; }
        public string AssetTree { get; set; }
    }
}
