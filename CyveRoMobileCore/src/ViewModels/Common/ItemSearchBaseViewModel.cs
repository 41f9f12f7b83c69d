using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DMA.Common.Enums;
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    /// <summary>
    /// Base ViewModel pour les recherches d'articles.
    /// </summary>
    /// <typeparam name="TItem">Type of items in the list.</typeparam>
    /// <typeparam name="TCell">Type cell item.</typeparam>
    /// <typeparam name="TSearchViewModelParameters">Search parameters</typeparam>
    /// <typeparam name="TResult">Result model</typeparam>
    public abstract class ItemSearchBaseViewModel<TItem, TCell, TSearchViewModelParameters, TResult> : LifeViewModel,
        IMvxViewModel<TSearchViewModelParameters, TResult>
        where TItem : class, IBusinessEntity, new()
        where TCell : ItemCell, ILazyLoadCell
        where TSearchViewModelParameters : ItemSearchViewModelParameters, new()
        where TResult : class, IItemSearchResult<TItem>, new()
    {
        /// <summary>
        /// If the progress bar is loaded.
        /// </summary>
        public abstract bool IsProgressBarVisible { get; }

        /// <summary>
        /// The result view title.
        /// </summary>
        public abstract string ViewTitle { get; }

        /// <summary>
        /// The QR code button is visible ?
        /// </summary>
        public abstract bool QRCodeButtonVisible { get; }

        private TSearchViewModelParameters _searchParameters;
        protected TSearchViewModelParameters SearchParameters => _searchParameters;
        private TaskCompletionSource<object> _closeCompletionSource;
        private LazyLoadCellCollection<TCell> _items;
        private IMvxCommand _clearCommand;
        private IMvxAsyncCommand<TCell> _selectCellCommand;
        private IMvxAsyncCommand _validCommand;

        protected ItemSearchBaseViewModel(ICheckAuthService checkAuthService, IProgressView progressView,
            IMessageDialog messDial, ITranslationsService transService, IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService, ILoggerProvider loggerProvider,
            ICultureAndGlobalizationService cultureAndGlobalizationService, INewControlService newControlService,
            IMvxIoCProvider mvxIoCProvider)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService,
                loggerProvider, cultureAndGlobalizationService, newControlService, mvxIoCProvider)
        {
            // Field initializers run before the constructor body, so the collection starts with
            // the same empty id list held in _itemOids. Later searches replace both.
            Items = new LazyLoadCellCollection<TCell>(LoadItemCell, _itemOids);
        }

        /// <summary>
        /// Sets the search parameters.
        /// </summary>
        /// <param name="parameters">The search parameters.</param>
        private void SetSearchParameters(TSearchViewModelParameters parameters) => _searchParameters = parameters;

        /// <summary>
        /// Indicates if the validation button is visibles.
        /// </summary>
        public virtual bool ValidButtonVisible
        {
            get
            {
                // The button shows when the item does not have to exist, or when validating with
                // the button is asked for.
                return (!SearchParameters.IsVerifyItemExist || SearchParameters.IsValidateWithButton);
            }
        }

        /// <summary>
        /// Defines the not found label.
        /// </summary>
        protected virtual Label NotFoundLabel => Label.NotFoundFeminine;

        #region Initialization

        /// <summary>
        /// Initialize the ViewModel.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            // Relies on Prepare having already set SearchParameters, so the first search runs with
            // the text passed in.
            await UpdateItems(SearchParameters.SearchText);
        }

        /// <inheritdoc />
        public virtual void Prepare(TSearchViewModelParameters parameter)
        {
            // A null parameter is replaced by defaults, and a null search text becomes empty.
            // Later code reads SearchParameters and SearchText without null checks.
            SetSearchParameters(parameter ?? new TSearchViewModelParameters());
            SearchParameters.SearchText = SearchParameters.SearchText ?? string.Empty;
        }

        #endregion

        #region Form

        /// <summary>
        /// Gets or sets the close completion source.
        /// </summary>
        /// <value>The close completion source.</value>
        public TaskCompletionSource<object> CloseCompletionSource
        {
            get => _closeCompletionSource;
            set => _closeCompletionSource = value;
        }

        /// <summary>
        /// The results.
        /// </summary>
        public LazyLoadCellCollection<TCell> Items
        {
            get => _items;
            private set => _items = value;
        }

        /// <summary>
        /// The search text.
        /// </summary>
        public string SearchText
        {
            get => SearchParameters.SearchText;
            set
            {
                SearchParameters.SearchText = value;
                RaisePropertyChanged(() => SearchText);
#pragma warning disable 4014
                // The search runs in the background and is not awaited. An exception it throws is
                // not observed here.
                Task.Run(() => UpdateItems(SearchParameters.SearchText));
#pragma warning restore 4014
            }
        }

        /// <summary>
        /// The validation label
        /// </summary>
        public string ValidLabel => TranslationsService.GetLabel(Label.Valid);

        /// <summary>
        /// The clean the search text command.
        /// </summary>
        public IMvxCommand ClearCommand =>
            _clearCommand ?? (_clearCommand = new MvxCommand(() => { SearchText = string.Empty; }));

        /// <summary>
        /// The select a cell command :
        /// </summary>
        public IMvxAsyncCommand<TCell> SelectCellCommand =>
            _selectCellCommand ?? (_selectCellCommand = new MvxAsyncCommand<TCell>(ExecuteSelectItem));

        /// <summary>
        /// The validate command.
        /// </summary>
        public IMvxAsyncCommand ValidCommand =>
            _validCommand ?? (_validCommand = new MvxAsyncCommand(ExecuteValid));
        
        protected abstract TCell CreateCell(TItem item);
        
        /// <summary>
        /// Loads a cell from the <see cref="ObjectId"/>.
        /// </summary>
        /// <returns>The cell generated, otherwise null.</returns>
        /// <param name="oId">O identifier.</param>
        protected virtual TCell LoadItemCell(ObjectId oId)
        {
            // A null id yields no cell.
            if (oId == null)
                return null;

            // IndexOf gives -1 for an id not in the current list. Then IsEven is false, since -1 &
            // 1 is 1. IsLast is true only when the list is empty.
            var i = _itemOids.IndexOf(oId);
            // This blocks the calling thread until the item is fetched, because the method must
            // return the cell itself, not a task.
            var item = Task.Run(async () => { return await GetItemLight(oId.Id); }).Result;

            // When no item is found for the id, no cell is created.
            if (item == null)
                return null;

            var c = CreateCell(item);

            // Permet d'afficher les lignes paires et impaires
            c.IsEven = (i & 1) == 0; // équivalent à i % 2 == 0
            // Only the row at the last index of the current id list is marked last. With 5 ids,
            // that is index 4.
            c.IsLast = (i == (_itemOids.Count - 1));
            return c;
        }

        /// <summary>
        /// Cancellable actions (search).
        /// </summary>
        private readonly List<string> _cancellableAction = new List<string>();

        /// <summary>
        /// Object used to manage the cancellable search.
        /// </summary>
        private SemaphoreSlim _cancellableSearch = new SemaphoreSlim(1);

        /// <summary>
        /// Updates the items.
        /// </summary>
        /// <param name="textToSearch">The text to search.</param>
        protected async Task UpdateItems(string textToSearch)
        {
            // A null search text is treated as an empty search.
            textToSearch = textToSearch ?? string.Empty;

            await _cancellableSearch.WaitAsync();
            // Only the first caller while the queue is empty runs the search. Later callers just
            // add their text and return, and the running search picks up their text when it
            // finishes.
            bool attente = (_cancellableAction.Count > 0);
            _cancellableAction.Add(textToSearch ?? string.Empty);
            _cancellableSearch.Release();

            if (!attente)
            {
                bool relance = false;
                string textToSearchRelance = string.Empty;
                Exception exRelance = null;

                try
                {
                    Logger.LogTrace("Rafraichissment des articles avec le texte : " + textToSearch);
                    var itemOids =
                        await GetObjectIds(textToSearch);

                    // When NotIn has entries, its result replaces the first query's result.
                    if (SearchParameters.NotIn != null && SearchParameters.NotIn.Any())
                        itemOids = await GetObjectIds(textToSearch, SearchParameters.NotIn);

                    Logger.LogTrace("FIN du rafraichissment des articles avec le texte : " + textToSearch);

                    // Permet de lancer les mises à jour sur le Thread principal.
                    await GetAsyncDispatcher().ExecuteOnMainThreadAsync(() =>
                    {
                        // Both the list of ids and the collection are set together on the main
                        // thread. This keeps the indexes used by LoadItemCell in step with what
                        // the list shows.
                        _itemOids = itemOids;
                        Items.ObjectIds = itemOids;
                    }, true);
                }
                catch (Exception ex)
                {
                    exRelance = ex;
                }
                // ViewDestroy and Dispose set the semaphore to null. In that case the queue is
                // left as it is and no rerun is started.
                if (_cancellableSearch != null)
                {
                    await _cancellableSearch.WaitAsync();
                    // More than one entry means text arrived while this search ran. Only the
                    // latest text is searched again, and all texts in between are dropped. For
                    // "a", "ab", "abc" queued, the rerun searches "abc".
                    if (_cancellableAction.Count > 1)
                    {
                        relance = true;
                        textToSearchRelance = _cancellableAction.Last();
                    }

                    // The queue is cleared before the saved exception is rethrown. Otherwise a
                    // failed search would leave entries behind, and every later search would only
                    // queue and never run.
                    _cancellableAction.Clear();
                    _cancellableSearch.Release();
                }

                // The exception is thrown only after the queue is released, so a failing search
                // skips the rerun.
                if (exRelance != null)
                    throw exRelance;

                if (relance)
                {
                    // The rerun goes through the same queue logic. Text typed during the rerun is
                    // handled in turn.
                    await UpdateItems(textToSearchRelance);
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Execute when a cell is selected.
        /// </summary>
        /// <returns>The cell selected.</returns>
        /// <param name="itemCell">Item cell.</param>
        protected abstract Task ExecuteSelectItem(TCell itemCell);

        #endregion
        
        #region Interfaces

        /// <summary>
        /// Execute when the validate button is pressed.
        /// </summary>
        /// <returns>The valid.</returns>
        protected abstract Task ExecuteValid();

        #endregion

        /// <summary>
        /// Gets the light item representation by id.
        /// </summary>
        /// <returns>The item light.</returns>
        /// <param name="id">Identifier.</param>
        protected abstract Task<TItem> GetItemLight(string id);

        /// <summary>
        /// Gets the articles.
        /// </summary>
        /// <returns>The articles.</returns>
        /// <param name="searchText">Search text.</param>
        protected abstract Task<IList<ObjectId>> GetObjectIds(string searchText);
        /// <summary>
        /// Gets the articles.
        /// </summary>
        /// <returns>The articles.</returns>
        /// <param name="searchText">Search text.</param>
        /// <param name="notIn">"IN 'param'"</param>
        protected abstract Task<IList<ObjectId>> GetObjectIds(string searchText, List<string> notIn);

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // ViewDestroy may already have disposed the semaphore and set it to null.
                if (_cancellableSearch != null)
                {
                    _cancellableSearch.Dispose();
                    _cancellableSearch = null;
                }
            }

            base.Dispose(disposing);
        }
        
        #region Manage annoying worker.

        /// <inheritdoc />
        public override void ViewDestroy(bool viewFinishing)
        {
            // When the view finishes, disposing here makes a search still running skip its queue
            // cleanup and rerun, because it finds the semaphore null.
            if (viewFinishing && _cancellableSearch != null)
            {
                _cancellableSearch.Dispose();
                _cancellableSearch = null;
            }

            if (viewFinishing)
            {
                // A caller still awaiting the result gets a cancelled task when the view finishes
                // without a result.
                if (CloseCompletionSource != null &&
                    !CloseCompletionSource.Task.IsCompleted &&
                    !CloseCompletionSource.Task.IsFaulted)
                    CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Ids des articles (thèmes, données..) dans l'ordre des articles.
        /// </summary>
        private IList<ObjectId> _itemOids = new List<ObjectId>();

        #endregion
    }

    /// <summary>
    /// Represents the parameters to send to the multi result search view model.
    /// </summary>
    /// <typeparam name="TItem">The type of item to search.</typeparam>
    public class ItemSearchMultiResultViewModelParameters<TItem> : ItemSearchViewModelParameters
        where TItem : class, IBusinessEntity, new()
    {
        private List<TItem> _selectedItems;

        /// <summary>
        /// Gets or sets the selected items.
        /// </summary>
        /// <value>The selected items.</value>
        public List<TItem> SelectedItems
        {
            get => _selectedItems;
            set => _selectedItems = value;
        }
    }
}
