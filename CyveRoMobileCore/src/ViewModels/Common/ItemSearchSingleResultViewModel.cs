/*
 * Base view model for a search screen that closes itself with one chosen item wrapped in a
 * single-result object. An item can be picked by scanning a QR code, by typing a code and
 * validating, or by tapping a list cell. Subclasses supply the code lookup, the load with children
 * and the placeholder result for unknown codes. When a validate button is required, taps only
 * toggle a remembered selection that ExecuteValid later returns, and LoadItemCell keeps that
 * selection marked when cells are rebuilt.
 */
using System.Globalization;
using System.Threading.Tasks;
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.ViewModels.Common;

public abstract class ItemSearchSingleResultViewModel<TItem, TCell, TSearchViewModelParameters> : ItemSearchBaseViewModel<TItem, TCell, TSearchViewModelParameters, ItemSearchViewModelSingleResult<TItem>>
    where TItem : class, IBusinessEntity, new()
    where TCell : ItemCell, ILazyLoadCell
    where TSearchViewModelParameters : ItemSearchViewModelParameters, new()
{
    protected readonly IFlashQRCodeService flashQRCodeService;
    private IMvxAsyncCommand? _flashCommand;
    /// <summary>
    /// Cell currently marked selected in validate-with-button mode; shared by ExecuteSelectItem,
    /// ExecuteValid and LoadItemCell.
    /// </summary>
    private TCell? lastSelected;
    /// <summary>
    /// Item fetched for lastSelected, returned by ExecuteValid; null when nothing is selected.
    /// </summary>
    private TItem? lastItemResult;
    
    /// <summary>
    /// Built on first access and then reused, so bindings always get the same command instance.
    /// </summary>
    public IMvxAsyncCommand FlashCommand => _flashCommand ??= new MvxAsyncCommand(ExecuteFlash);

    protected abstract ItemSearchViewModelSingleResult<TItem> CreateEmptyWithCode(string code);
    protected abstract Task<TItem> GetItemLightByCode(string code);
    protected abstract Task<TItem> GetItemWithChilds(string id);
    protected abstract string GetItemName(TItem item);

    protected ItemSearchSingleResultViewModel(ICheckAuthService checkAuthService, IProgressView progressView, IMessageDialog messDial, ITranslationsService transService, IBackOfficeConfigService backOfficeConfigService, IMvxNavigationService navigationService, ILoggerProvider loggerProvider, IFlashQRCodeService flashQRCodeService, ICultureAndGlobalizationService cultureAndGlobalizationService, INewControlService newControlService, IMvxIoCProvider mvxIoCProvider)
: base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, loggerProvider, cultureAndGlobalizationService, newControlService, mvxIoCProvider)
    {
        this.flashQRCodeService = flashQRCodeService;

    }

    protected virtual async Task ExecuteFlash()
    {
        var code = await flashQRCodeService.GetQRCodeAsync();
        // A null or empty scan does nothing and leaves the screen open.
        if (!string.IsNullOrEmpty(code))
        {
            var item = await GetItemLightByCode(code);
            if(item != null)
            {
                // The light lookup by code yields an Id, which is then used to reload the full
                // item with its children.
                if (SearchParameters.ItemWithChilds)
                {
                    item = await GetItemWithChilds(item.Id);
                }
                await NavigationService.Close(this, new ItemSearchViewModelSingleResult<TItem>() { IsFake = false, Item = item });
            }
            else
            {
                // With existence checking on, an unknown code shows a not-found message containing
                // the code and keeps the screen open; otherwise the screen closes with the
                // subclass's placeholder for that code.
                if(SearchParameters.IsVerifyItemExist)
                {
                    MessageDialog.SendLightMessage(string.Format(CultureInfo.CurrentCulture, TranslationsService.GetLabel(NotFoundLabel), code));
                }
                else
                {
                    await NavigationService.Close(this, CreateEmptyWithCode(code));
                }
            }
        }
    }

    protected override async Task ExecuteSelectItem(TCell itemCell)
    {
        if (itemCell != null)
        {
            // The item is fetched before the mode check, so it is loaded even when the tap ends up
            // clearing the selection.
            TItem item;
            if (SearchParameters.ItemWithChilds)
            {
                item = await GetItemWithChilds(itemCell.Id);
            }
            else
            {
                item = await GetItemLight(itemCell.Id);
            }
            
            if (SearchParameters.IsValidateWithButton)
            {
                // The previous cell is always cleared first, so at most one cell shows as
                // selected.
                if (lastSelected != null)
                {
                    lastSelected.IsSelected = false;
                    await lastSelected.RaiseAllPropertiesChanged();
                }
                // Tapping a new cell selects it; tapping the selected cell again clears it.
                // Example: tap A selects A, tap B moves selection to B, tap B again leaves nothing
                // selected.
                if (lastSelected == null || lastSelected.Id != itemCell.Id)
                {
                    lastSelected = itemCell;
                    lastSelected.IsSelected = true;
                    await lastSelected.RaiseAllPropertiesChanged();
                    lastItemResult = item;
                }
                else
                {
                    lastSelected = default;
                    lastItemResult = default;
                }
            }
            else
            {
                await NavigationService.Close(this, new ItemSearchViewModelSingleResult<TItem>() { IsFake = false, Item = item });
            }
        }
    }

    protected override async Task ExecuteValid()
    {
        // Typed text is resolved as a code only when existence checking is off; an unknown code
        // closes with the placeholder built from the text.
        if (!string.IsNullOrEmpty(SearchText) && !SearchParameters.IsVerifyItemExist)
        {           
            var item = await GetItemLightByCode(SearchText);
            if (item == null)
            {
                if (SearchParameters.IsVerifyItemExist)
                {
                    MessageDialog.SendLightMessage(string.Format(CultureInfo.CurrentCulture, TranslationsService.GetLabel(NotFoundLabel), item));
                }
                else
                {
                    await NavigationService.Close(this, CreateEmptyWithCode(SearchText));
                }
                return;
            }
            await NavigationService.Close(this, new ItemSearchViewModelSingleResult<TItem>() { IsFake = false, Item = item });
        }
        else if (SearchParameters.IsValidateWithButton)
        {
            // Returns whatever was last toggled on, which is null if no cell is selected.
            var res = new ItemSearchViewModelSingleResult<TItem>() { IsFake = false, Item = lastItemResult };
            await NavigationService.Close(this, res);
        }        
    }

    protected override TCell? LoadItemCell(ObjectId oId)
    {
        var itemCell = base.LoadItemCell(oId); 
        if (itemCell is null)
        {
            return default;
        }
        // Cells can be rebuilt when the list reloads, so the new instance for the selected Id
        // replaces lastSelected and is marked selected, keeping later toggles working on the
        // visible cell.
        if (lastSelected?.Id == oId.Id)
        {
            lastSelected = itemCell;
            itemCell.IsSelected = true;
        }
        return itemCell;        
    }
}
