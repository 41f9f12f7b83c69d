/*
 * Part-specific search filters that PartSearchViewModel passes unchanged to IPartService for both
 * code lookups and text searches.
 */
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Core.ViewModels.Parts
{
    public class PartSearchViewModelParameters : ItemSearchViewModelParameters
    {
        public bool? StockManagement { get; set; }
        public string StoreId { get; set; }
    }
}
