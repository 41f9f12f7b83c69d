/*
 * Callbacks for changes to part quantities and to the search text.
 */
namespace CyveRo.Mobile.Core.ViewModels.BackOfficeInventories
{
    public interface IOtherInventoryPartViewModel
    {
        void OnPartsQuantityChanged();
        void OnSearchTextChanged(string newSearchT);
    }
}
