/*
 * Holds one additional-field row of an asset: its id, name and value, its even and last row flags,
 * and whether it may open a browser.
 */
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Core.ViewModels.Assets
{
    public class AssetAdditionalFieldCellVM : ILazyLoadCell, IBaseVMLine
    {
        public AssetAdditionalFieldCellVM()
        {
        }

        public bool CanOpenBrowser { get; set; }
        public string Id { get; set; }
        public bool IsEven { get; set; }
        public bool IsLast { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
