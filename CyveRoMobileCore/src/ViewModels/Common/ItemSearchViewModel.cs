/*
 * Base search screen that lists business entities matching typed text or a scanned QR code, then
 * closes with an ItemSearchViewModelResult holding the chosen item or a fake result for an unknown
 * code. Prepare must run before Initialize and before any binding reads SearchParameters;
 * Initialize then runs the first search. Every search text change goes through UpdateItems, which
 * merges overlapping searches and replaces the result ids on the main thread, and the lazy Items
 * collection builds rows on demand through LoadItemCell. A selection either closes the screen at
 * once or, with IsValidateWithButton, toggles a selected row that ValidCommand later returns.
 */
using DMA.Common.Enums;
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public abstract class ItemSearchViewModel<TItem, TCell, TSearchViewModelParameters> : LifeViewModel, IDisposable,
                                                IMvxViewModel<TSearchViewModelParameters, ItemSearchViewModelResult<TItem>>
                                                where TItem : class, IBusinessEntity, new()
                                                where TCell : ItemCell, ILazyLoadCell
                                                where TSearchViewModelParameters : ItemSearchViewModelParameters, new()
    {
        #region Fields

        protected readonly IFlashQRCodeService flashQRCodeService;
        /// <summary>
        /// Search texts queued while a search runs. A non-empty list marks a search as in progress,
        /// and only its last entry is searched next.
        /// </summary>
        private readonly List<string> toSearch = new List<string>();
        private TCell selectedCell;
        private TItem selectedItem;
        /// <summary>
        /// Guards toSearch against concurrent UpdateItems calls. It is disposed and set to null
        /// when the view finishes or the object is disposed.
        /// </summary>
        private SemaphoreSlim searchLock = new SemaphoreSlim(1);

        private IMvxCommand clearCommand;
        private IMvxAsyncCommand flashCommand;
        private IMvxAsyncCommand<TCell> selectCellCommand;
        private IMvxAsyncCommand validCommand;

        /// <summary>
        /// Ids of the current results in display order. LoadItemCell uses this list for the row
        /// parity and last-row flags, so it is replaced together with Items.ObjectIds.
        /// </summary>
        private IList<ObjectId> itemsIds = new List<ObjectId>();

        #endregion Fields

        #region Constructors

        protected ItemSearchViewModel(
            ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            IFlashQRCodeService flashQRCodeService,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            INewControlService newControlService)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, mvxLogProvider, cultureAndGlobalizationService, newControlService)
        {
            this.flashQRCodeService = flashQRCodeService;

            // Rows are created lazily from ids through LoadItemCell, starting from the empty id
            // list.
            Items = new LazyLoadCellCollection<TCell>(LoadItemCell, itemsIds);
        }

        #endregion Constructors

        #region Properties

        protected TSearchViewModelParameters SearchParameters { get; private set; }

        //button valid is visible for reading and scanning?
        public virtual bool ValidButtonVisible { get { return !SearchParameters.IsVerifyItemExist || SearchParameters.IsValidateWithButton; } }

        #endregion Properties

        #region Abstract and Virtuals

        public abstract bool IsProgressBarVisible { get; }
        public abstract bool QRCodeButtonVisible { get; }
        public abstract string ViewTitle { get; }

        /// <summary>
        /// Label for the not-found message in ExecuteFlash, formatted with the scanned code as its
        /// only argument.
        /// </summary>
        protected virtual Label NotFoundLabel { get { return Label.bsAssetNotExist; } }

        protected abstract TCell CreateCell(TItem item);

        /// <summary>
        /// The default fake result for an unknown code has IsFake set to true and no Item, and it
        /// does not keep the code itself.
        /// </summary>
        protected virtual ItemSearchViewModelResult<TItem> CreateEmptyWithCode(string code) => new ItemSearchViewModelResult<TItem>() { IsFake = true };

        protected abstract Task<TItem> GetItemLight(string id);

        protected abstract Task<TItem> GetItemLightByCode(string code, TSearchViewModelParameters parameters);

        protected virtual string GetItemName(TItem item) => item?.ToString();

        /// <summary>
        /// Defaults to the light load, so a subclass with no child data need not override it.
        /// </summary>
        protected virtual Task<TItem> GetItemWithChilds(string id) => GetItemLight(id);

        protected abstract Task<IList<ObjectId>> GetObjectIds(string searchText, TSearchViewModelParameters parameters);

        /// <summary>
        /// Runs the base query and drops any id listed in notIn; for example, results a, b and c
        /// with notIn b give a and c.
        /// </summary>
        protected virtual async Task<IList<ObjectId>> GetObjectIds(string searchText, TSearchViewModelParameters parameters, List<string> notIn) => (await GetObjectIds(searchText, parameters)).Where(x => !notIn.Contains(x.Id)).ToList();

        #endregion Abstract and Virtuals

        #region MvxViewModel

        public override async Task Initialize()
        {
            await base.Initialize();

            // Searches with the prepared text, which Prepare has made non-null.
            await UpdateItems(SearchParameters.SearchText);
        }

        public virtual void Prepare(TSearchViewModelParameters parameter)
        {
            // A null parameter gives default settings, and a null SearchText becomes empty, so
            // later reads and searches never see null.
            SearchParameters = parameter ?? new TSearchViewModelParameters();
            SearchParameters.SearchText = SearchParameters.SearchText ?? string.Empty;
        }

        public override void ViewDestroy(bool viewFinishing)
        {
            // make sure the SemaphoreSlim is disposed once the view finishes.
            if (viewFinishing && searchLock != null)
            {
                // After disposal the field is null, and UpdateItems checks for that before it
                // takes the lock again in its finally block.
                searchLock.Dispose();
                searchLock = null;
            }

            // Si c'est chargé un CompletionSource alors on signal que l'opération a été annulée...
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
                CloseCompletionSource?.TrySetCanceled();
            base.ViewDestroy(viewFinishing);
        }

        #endregion MvxViewModel

        #region Properties

        /// <summary>
        /// Set by callers. Only ViewDestroy touches it here, cancelling it if it is still pending
        /// when the view finishes.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        public LazyLoadCellCollection<TCell> Items { get; private set; }

        public string SearchText
        {
            get
            {
                return SearchParameters.SearchText;
            }
            set
            {
                // Each change starts a search on a thread-pool task without awaiting it.
                // UpdateItems merges changes that arrive while a search is running.
                SearchParameters.SearchText = value;
                RaisePropertyChanged(() => SearchText);
                Task.Run(async () =>
                {
                    await UpdateItems(SearchParameters.SearchText);
                });
            }
        }

        public string ValidLabel { get { return TranslationsService.GetLabel(Label.bsValidate); } }

        #endregion Properties

        #region Commands

        public IMvxCommand ClearCommand
        {
            get
            {
                // The command is created on first access and then reused.
                clearCommand = clearCommand ?? new MvxCommand(ExecuteClear);
                return clearCommand;
            }
        }

        public IMvxAsyncCommand FlashCommand
        {
            get
            {
                flashCommand = flashCommand ?? new MvxAsyncCommand(ExecuteFlash);
                return flashCommand;
            }
        }

        public IMvxAsyncCommand<TCell> SelectCellCommand
        {
            get
            {
                selectCellCommand = selectCellCommand ?? new MvxAsyncCommand<TCell>(ExecuteSelectItem);
                return selectCellCommand;
            }
        }

        public IMvxAsyncCommand ValidCommand
        {
            get
            {
                validCommand = validCommand ?? new MvxAsyncCommand(ExecuteValid);
                return validCommand;
            }
        }

        #endregion Commands

        #region Methods

        protected virtual async Task ExecuteFlash()
        {
            string qrCodeValue = await flashQRCodeService.GetQRCodeAsync();
            // An empty or null scan result does nothing and leaves the screen open.
            if (!string.IsNullOrEmpty(qrCodeValue))
            {
                TItem qrCodeItem = await GetItemLightByCode(qrCodeValue, SearchParameters);
                // For an unknown code, verify mode keeps the screen open with a not-found message;
                // otherwise the screen closes with a fake result built from the code.
                if (qrCodeItem == null)
                {
                    if (SearchParameters.IsVerifyItemExist)// this is verify mode, we have to show message error
                    {
                        MessageDialog.SendLightMessage(string.Format(CultureInfo.CurrentCulture, TranslationsService.GetLabel(NotFoundLabel), qrCodeValue));
                    }
                    else
                        await NavigationService.Close(this, CreateEmptyWithCode(qrCodeValue));
                }
                else
                {
                    // reload item with childs if necessary
                    if (SearchParameters.ItemWithChilds)
                    {
                        qrCodeItem = await GetItemWithChilds(qrCodeItem.Id);
                    }

                    // A found item always closes the screen with a real result, whatever
                    // IsValidateWithButton is.
                    await NavigationService.Close(this, new ItemSearchViewModelResult<TItem>() { IsFake = false, Item = qrCodeItem });
                }
            }
        }

        protected virtual async Task ExecuteSelectItem(TCell itemCell)
        {
            if (itemCell == null)
            {
                return;
            }

            TItem item;

            // reload item with childs if necessary
            if (SearchParameters.ItemWithChilds)
            {
                // Whether the full or the light load is used follows ItemWithChilds, and the
                // lookup uses the cell's Id.
                item = await GetItemWithChilds(itemCell.Id);
            }
            else
            {
                item = await GetItemLight(itemCell.Id);
            }

            // Without a validate button the tap itself is the choice, so the screen closes with
            // the item.
            if (!SearchParameters.IsValidateWithButton)
            {
                // close this vew
                await NavigationService.Close(this, new ItemSearchViewModelResult<TItem>() { IsFake = false, Item = item });
            }
            else //the view is verify view, so we have to enable valide button 
            {
                // The previous row's highlight is cleared first, so at most one row shows as
                // selected.
                if (selectedCell != null)
                {
                    selectedCell.IsSelected = false;
                    await selectedCell.RaiseAllPropertiesChanged();
                }
                // Tapping the selected row again deselects it and forgets the item. Ids are
                // compared because LoadItemCell may have rebuilt the cell.
                if (selectedCell != null && selectedCell.Id == itemCell.Id)
                {
                    selectedCell = null;
                    selectedItem = null;
                }
                else
                {
                    selectedCell = itemCell;
                    selectedCell.IsSelected = true;
                    await selectedCell.RaiseAllPropertiesChanged();
                    // The loaded item is kept for ExecuteValid, which returns it when the validate
                    // button is pressed.
                    selectedItem = item;
                }
            }
        }

        /// <summary>
        /// Runs a search and merges overlapping calls: while one search runs, later calls only
        /// queue their text, and when it finishes the last queued text is searched next. For
        /// example, a search for a is running while the text becomes ab and then abc; toSearch then
        /// holds a, ab and abc, so the finally block sees three entries, clears them and searches
        /// abc, skipping ab.
        /// </summary>
        protected async Task UpdateItems(string textToSearch)
        {
            textToSearch = textToSearch ?? string.Empty;
            bool doSearch = false;
            await searchLock.WaitAsync();
            // A non-empty queue means a search is already running; this call then just records its
            // text and returns.
            doSearch = toSearch.Count == 0;
            toSearch.Add(textToSearch ?? string.Empty);
            searchLock.Release();
            if (doSearch)
            {
                bool doNewSearch = false;
                string newSearch = string.Empty;
                try
                {
                    MvxLog.Trace("Begin search on " + textToSearch);

                    IList<ObjectId> itemsObjectIds = await GetObjectIds(textToSearch, SearchParameters);

                    // When there are exclusions, the overload runs the query again and filters out
                    // the NotIn ids, replacing the first result.
                    if (SearchParameters.NotIn != null && SearchParameters.NotIn.Any())
                    {
                        itemsObjectIds = await GetObjectIds(textToSearch, SearchParameters, SearchParameters.NotIn);
                    }

                    MvxLog.Trace("End  search on " + textToSearch);

                    // Results are swapped on the main thread because Items feeds the UI. itemsIds
                    // is updated as well, so LoadItemCell indexes the same list.
                    await GetAsyncDispatcher().ExecuteOnMainThreadAsync(() =>
                    {
                        itemsIds = itemsObjectIds;
                        Items.ObjectIds = itemsObjectIds;
                    });
                }
                finally
                {
                    if (searchLock != null)
                    {
                        // This is skipped when the lock was disposed during the search, so no
                        // follow-up search runs after the view has finished.
                        await searchLock.WaitAsync();

                        // A single entry means only this call's own text was queued, so there is
                        // nothing newer to search.
                        if (toSearch.Count > 1)
                        {
                            doNewSearch = true;
                            newSearch = toSearch.Last();
                        }
                        toSearch.Clear();
                        searchLock.Release();
                    }
                }

                if (doNewSearch)
                    await UpdateItems(newSearch);
            }
        }

        private void ExecuteClear()
        {
            SearchText = string.Empty;
        }

        private async Task ExecuteValid()
        {
            // Typed text outside verify mode is treated as a code: a match closes the screen with
            // the item, and no match closes it with a fake result.
            if (!string.IsNullOrEmpty(SearchText) && !SearchParameters.IsVerifyItemExist)
            {
                TItem codeItem = await GetItemLightByCode(SearchText, SearchParameters);
                if (codeItem == null)
                {
                    await NavigationService.Close(this, CreateEmptyWithCode(SearchText));
                }
                else
                {
                    await NavigationService.Close(this, new ItemSearchViewModelResult<TItem>() { IsFake = false, Item = codeItem });
                }
            }
            //the view is there is an input text AND is an verify view (the view if used to select asset to readl counters for example). So we have to enable valide button 
            else if (SearchParameters.IsValidateWithButton)
            {
                // selectedItem is null when no row is selected, so the result then carries no
                // item.
                var ret = new ItemSearchViewModelResult<TItem>() { IsFake = false, Item = selectedItem };
                await NavigationService.Close(this, ret);
            }
        }

        /// <summary>
        /// Builds one row for the lazy collection, loading the entity synchronously by blocking on
        /// GetItemLight, and returns null for a null id or a missing entity. The row flags come
        /// from the id's position; for example, with five ids the one at index 4 gets IsEven true
        /// and IsLast true.
        /// </summary>
        private TCell LoadItemCell(ObjectId oId)
        {
            if (oId == null) return null;

            int index = itemsIds.IndexOf(oId);

            TItem item = null;
            Task.Run(async () => item = await GetItemLight(oId.Id)).Wait();
            if (item == null) return null;

            TCell cell = CreateCell(item);
            cell.IsEven = index % 2 == 0;
            cell.IsLast = index == itemsIds.Count - 1;
            // A rebuilt row for the selected id becomes the tracked selected cell, so a later
            // deselection changes the row that is on screen.
            if (selectedCell?.Id == oId.Id)
            {
                selectedCell = cell;
                cell.IsSelected = true;
            }
            return cell;
        }

        #endregion Methods

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the semaphore is released. The null check lets this run after ViewDestroy has
        /// already disposed it, or run twice.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (searchLock != null)
                {
                    searchLock.Dispose();
                    searchLock = null;
                }
            }
        }

        #endregion IDisposable
    }

    /// <summary>
    /// Options passed in through Prepare. The defaults give a plain picker that closes on the first
    /// tap and shows the validate button.
    /// </summary>
    public class ItemSearchViewModelParameters
    {
        public IList<string> BodyIds { get; set; } = new List<string>();

        /// <summary>
        /// When true, tapping a row toggles its selection instead of closing, and ValidCommand
        /// returns the selected item.
        /// </summary>
        public bool IsValidateWithButton { get; set; } = false;

        /// <summary>
        /// When true, an unknown scanned code shows an error instead of returning a fake result,
        /// typed text is not looked up by code, and the validate button is hidden unless
        /// IsValidateWithButton is set.
        /// </summary>
        public bool IsVerifyItemExist { get; set; } = false;

        /// <summary>
        /// When true, a chosen item is reloaded through GetItemWithChilds before it is returned.
        /// </summary>
        public bool ItemWithChilds { get; set; } = false;

        /// <summary>
        /// Ids to exclude from the results. Null or empty means no exclusion and a single query.
        /// </summary>
        public List<string> NotIn { get; set; } = null;

        /// <summary>
        /// This property is used to filter children of a parent body. Example: equipment and component are sons of the body Equipment
        /// </summary>
        public string RefBody { get; set; } = string.Empty;

        /// <summary>
        /// Current search text, which ItemSearchViewModel reads and writes directly through its
        /// SearchText property.
        /// </summary>
        public string SearchText { get; set; } = string.Empty;
    }
}
