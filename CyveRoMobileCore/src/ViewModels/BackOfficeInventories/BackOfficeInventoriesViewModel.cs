/*
 * Drives the list screen of back-office inventories: it loads matching inventory ids from the sync
 * service, feeds them to a lazy-loading cell collection, and rebuilds that list after searches,
 * filter toggles, deletions, returning from a detail screen and each sync-end message. Every
 * refresh reads ids on a background task, then swaps the id list and raises the sync counters on
 * the main thread. The text filter and the "to sync only" switch live in the settings, so they
 * survive reopening the screen, and Initialize reopens the search bar when a filter was kept.
 * Complete and differential syncs share one path and differ only in first clearing the stored sync
 * dates.
 */
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace CyveRo.Mobile.Core.ViewModels.BackOfficeInventories
{
    /// <summary>
    /// Screen model for the inventory list; as an IMvxViewModelResult&lt;bool&gt;, the caller gets
    /// a result through CloseCompletionSource.
    /// </summary>
    public class BackOfficeInventoriesViewModel : MenuContainerViewModel,
                                                          IMvxViewModelResult<bool>
    {
        private readonly IBoiSyncService boiSyncService;
        private readonly ICurrentUserService currentUserService;
        private readonly IInventoryResourcesDownloader inventoryResourcesDownloader;
        private readonly IMvxMessenger messenger;
        private readonly IMainSettings settings;
        /// <summary>
        /// Ids currently shown; kept beside BackOfficeInventories.ObjectIds because
        /// LoadBackOfficeInventoryCell uses it to find a row's position.
        /// </summary>
        private IList<ObjectId> backOfficeInventoriesIds = new List<ObjectId>();
        private MvxAsyncCommand completeSyncBackOfficeInventoryCommand;
        private MvxAsyncCommand<BackOfficeInventoryCell> deleteBackOfficeInventoryCommand;
        private MvxAsyncCommand DiffsyncBackOfficeInventoryCommand;
        private bool isSearching = false;
        /// <summary>
        /// Holds the live messenger subscription; null while the view is not shown.
        /// </summary>
        private MvxSubscriptionToken backOfficeInventorySyncEndToken = null;
        private MvxCommand searchWithTextCommand;
        private MvxAsyncCommand<BackOfficeInventoryCell> showBackOfficeInventoryCommand;
        private IMvxAsyncCommand toSyncEltsCommand;

        public BackOfficeInventoriesViewModel(ICheckAuthService checkAuthService,
                                              IProgressView progressView,
                                              IMessageDialog messDial,
                                              ITranslationsService transService,
                                              IMvxNavigationService navigationService,
                                              IMvxLogProvider mvxLogProvider,
                                              IBackOfficeConfigService backOfficeConfigService,
                                              IBoiSyncService boiSyncService,
                                              IMainSettings settings,
                                              ICurrentUserService currentUserService,
                                              IMvxMessenger messenger,
                                              ICultureAndGlobalizationService cultureAndGlobalizationService,
                                              IInventoryResourcesDownloader inventoriyResourcesDownloader,
                                              INewControlService newControlService) : base(checkAuthService,
                                                                                           progressView,
                                                                                           messDial,
                                                                                           transService,
                                                                                           backOfficeConfigService,
                                                                                           navigationService,
                                                                                           mvxLogProvider,
                                                                                           cultureAndGlobalizationService,
                                                                                           newControlService)
        {
            this.boiSyncService = boiSyncService;
            this.messenger = messenger;
            this.settings = settings;
            this.currentUserService = currentUserService;
            // Cells are built on demand by LoadBackOfficeInventoryCell for ids in the list; the
            // list starts empty until Initialize fills it.
            BackOfficeInventories =
                    new LazyLoadCellCollection<BackOfficeInventoryCell>(LoadBackOfficeInventoryCell,
                                                                        backOfficeInventoriesIds);
            inventoryResourcesDownloader = inventoriyResourcesDownloader;
        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>   Gets or sets a value indicating whether the elements to be synchronise. </summary>
        /// <value> True if elements to be synchronise, false if not. </value>
        public bool ElementsToBeSync
        {
            get => settings.BackOfficeInventoriesSearchFilterONToSyncItems;
            set
            {
                settings.BackOfficeInventoriesSearchFilterONToSyncItems = value;
                RaisePropertyChanged(() => ElementsToBeSync);
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // The list is filled before search mode is restored, so a saved filter is already
            // applied to the first load.
            await LoadBackOfficeInventoriesAsync();
            if (! string.IsNullOrEmpty(BackOfficeInventoriesTextFilter))
            {
                IsSearching = true;
            }
        }

        public override void ViewDestroy(bool viewFinishing)
        {
            // Only when the view really closes and the caller is still waiting is its task
            // cancelled; the detail base class completes its task with true instead.
            if (viewFinishing && CloseCompletionSource != null &&
                ! CloseCompletionSource.Task.IsCompleted && ! CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Subscribing on appear and unsubscribing on disappear keeps sync-end messages from
            // refreshing a screen that is not shown.
            SubscribeMessage();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            UnsubscribeMessage();
        }

        // Liste des inventaires
        public LazyLoadCellCollection<BackOfficeInventoryCell> BackOfficeInventories { get; private set; }

        /// <summary>   Gets or sets a filter for the text. </summary>
        /// <value> The text filter. </value>
        public string BackOfficeInventoriesTextFilter
        {
            get => settings.BackOfficeInventoriesFilterText;
            set
            {
                settings.BackOfficeInventoriesFilterText = value;
                RaisePropertyChanged(() => BackOfficeInventoriesTextFilter);
                UpdateBackOfficeInventories();
                if (! string.IsNullOrEmpty(BackOfficeInventoriesTextFilter) && ! IsSearching)
                {
                    IsSearching = true;
                }
            }
        }

        public bool IsSearching
        {
            get => isSearching;
            // Closing search (false) clears the filter, which reloads the full list; the cleared
            // filter is empty, so the filter setter does not turn searching back on and there is
            // no loop.
            private set
            {
                isSearching = value;
                RaisePropertyChanged(() => IsSearching);
                if (! IsSearching)
                {
                    BackOfficeInventoriesTextFilter = string.Empty;
                }
            }
        }

        public string NBBackOfficeInventoriesToSyncStr
        {
            // Empty text hides the badge when nothing waits: a count of 3 gives "3", a count of 0
            // gives "".
            get
            {
                int nb = NBBackOfficeInventoriesToSync;
                return nb > 0 ? nb.ToString(CultureInfo.CurrentCulture) : string.Empty;
            }
        }

        /// <summary>
        /// The sync button is highlighted until a first sync is done, and afterwards whenever at
        /// least one inventory waits to be sent.
        /// </summary>
        public bool SyncColored => ! settings.FirstBackOfficeInventorySyncDone || NBBackOfficeInventoriesToSync > 0;
        public string UserCode => currentUserService.UserCode;

        /// <summary>
        /// Asked of the service on each read, so the value is fresh whenever the two properties
        /// above are raised.
        /// </summary>
        private int NBBackOfficeInventoriesToSync => boiSyncService.GetBackOfficeInventoryToSyncCount();

        public string TitleView => TranslationsService.GetLabel(Label.BoItm);

        /// <summary>
        /// Each command is created on first access and the same instance is returned after that, so
        /// bindings keep one object.
        /// </summary>
        public IMvxAsyncCommand CompleteSyncBackOfficeInventoryCommand => completeSyncBackOfficeInventoryCommand =
                                                                                  completeSyncBackOfficeInventoryCommand ??
                                                                                  new MvxAsyncCommand(
                                                                                          ExecuteCompleteSyncBackOfficeInventoriesCommand);

        public IMvxAsyncCommand DiffSyncBackOfficeInventoryCommand => DiffsyncBackOfficeInventoryCommand =
                                                                              DiffsyncBackOfficeInventoryCommand ??
                                                                              new MvxAsyncCommand(
                                                                                      ExecuteDiffSyncBackOfficeInventoriesCommand);

        /// <summary>
        /// Toggles search mode; switching it off goes through the IsSearching setter and so clears
        /// the filter.
        /// </summary>
        public IMvxCommand SearchWithTextCommand => searchWithTextCommand = searchWithTextCommand ??
                                                                            new MvxCommand(() => IsSearching =
                                                                                    ! IsSearching);

        public IMvxAsyncCommand<BackOfficeInventoryCell> ShowBackOfficeInventoryCommand =>
                showBackOfficeInventoryCommand = showBackOfficeInventoryCommand ??
                                                 new MvxAsyncCommand<BackOfficeInventoryCell>(ExecuteShowBackOfficeInventory);

        public IMvxAsyncCommand ToSyncEltsCommand => toSyncEltsCommand = toSyncEltsCommand ?? new MvxAsyncCommand(
                                                            async () =>
                                                            {
                                                                ElementsToBeSync = ! ElementsToBeSync;
                                                                await UpdateBackOfficeInventoriesAsync();
                                                            }
        );

        private ICommand DeleteBackOfficeInventoryCommand =>
                deleteBackOfficeInventoryCommand = deleteBackOfficeInventoryCommand ??
                                                   new MvxAsyncCommand<BackOfficeInventoryCell>(
                                                           ExecuteDeleteBackOfficeInventoryCommand);

        private void OnBackOfficeInventorySyncEnd(BackOfficeInventorySyncEnd param)
        {
            // Messages arrive on the main thread; the reload is pushed to the thread pool and not
            // awaited, so the handler returns at once.
            Task.Run(async () => await UpdateBackOfficeInventoriesAsync());
        }

        private void SubscribeMessage()
        {
            // Dropping any earlier token first keeps a repeated appear from leaving two
            // subscriptions that would each reload the list.
            UnsubscribeMessage();
            backOfficeInventorySyncEndToken = messenger.SubscribeOnMainThread<BackOfficeInventorySyncEnd>(OnBackOfficeInventorySyncEnd);
        }

        private void UnsubscribeMessage()
        {
            if (backOfficeInventorySyncEndToken != null)
            {
                // Disposing the MvvmCross token ends the subscription.
                backOfficeInventorySyncEndToken.Dispose();
                backOfficeInventorySyncEndToken = null;
            }
        }

        private void UpdateBackOfficeInventories()
        {
            Task.Run(async () => await UpdateBackOfficeInventoriesAsync());
        }

        private async Task UpdateBackOfficeInventoriesAsync()
        {
            // The id query runs off the UI thread; only the swap of the list and the change
            // notices are marshalled back, since bound views must be updated on the main thread.
            await Task.Run(async () =>
            {
                IList<ObjectId>
                        ids = boiSyncService.GetAllBackOfficeInventoriesId(false, ElementsToBeSync, BackOfficeInventoriesTextFilter);
                await GetAsyncDispatcher().ExecuteOnMainThreadAsync(() =>
                                                                    {
                                                                        // The field is replaced before the collection gets
                                                                        // the ids, so cells built for the new ids find their
                                                                        // positions in the same list.
                                                                        backOfficeInventoriesIds = ids;
                                                                        BackOfficeInventories.ObjectIds =
                                                                                backOfficeInventoriesIds;
                                                                        RaisePropertyChanged(() => NBBackOfficeInventoriesToSyncStr);
                                                                        RaisePropertyChanged(() => SyncColored);
                                                                    });
            });
        }

        private async Task ExecuteCompleteSyncBackOfficeInventoriesCommand(CancellationToken cancellationToken)
        {
            await ExecuteSyncBackOfficeInventoriesCommand(true, cancellationToken);
        }

        private async Task ExecuteDiffSyncBackOfficeInventoriesCommand(CancellationToken cancellationToken)
        {
            await ExecuteSyncBackOfficeInventoriesCommand(false, cancellationToken);
        }

        /// <summary>
        /// One path for both sync kinds: true first clears the stored sync dates, then both run the
        /// same two phases in order.
        /// </summary>
        private async Task ExecuteSyncBackOfficeInventoriesCommand(bool isCompleteSyncRequested,
                                                                   CancellationToken cancellationToken)
        {
            if (isCompleteSyncRequested)
            {
                // Four last-sync dates are set to DateTime.MinValue in UTC, so no earlier sync
                // date remains stored when the complete sync starts.
                settings.LastPartSyncDate = DateTime.MinValue.ToUniversalTime();
                settings.LastStoreSyncDate = DateTime.MinValue.ToUniversalTime();
                settings.LastStorageLocationSyncDate = DateTime.MinValue.ToUniversalTime();
                settings.LastBackOfficeInventorySyncDate = DateTime.MinValue.ToUniversalTime();
            }

            // Phase one downloads inventory resources, passing on whether the sync is complete and
            // the command's cancellation token.
            await ExecuteSyncFunctionAsync(TranslationsService.GetLabel(Label.SyncMsgRessources),
                                           async () =>
                                           {
                                               await inventoryResourcesDownloader.SyncInventoryResourceAsync(isCompleteSyncRequested, cancellationToken);
                                           });
            await ExecuteSyncFunctionAsync(TranslationsService.GetLabel(Label.SyncMsgPhase2),
                                           async () =>
                                           {
                                               // Local inventory reports are sent before items are
                                               // synced, within one phase; only the item sync
                                               // receives the cancellation token.
                                               await boiSyncService.SendInventoryReportsAsync();
                                               await boiSyncService.SyncItemsAsync(cancellationToken);
                                           });
        }

        private async Task ExecuteDeleteBackOfficeInventoryCommand(BackOfficeInventoryCell cell)
        {
            // Ignores the swipe while another load or delete runs, so one row cannot be deleted
            // twice at the same time.
            if (IsBusy)
            {
                return;
            }

            await DeleteBackOfficeInventory(cell.Id);
        }

        private async Task DeleteBackOfficeInventory(string backOfficeInventoryId)
        {
            try
            {
                IsBusy = true;

                // A fresh completion source is made before asking, so the awaited answer belongs
                // to this dialog and not to an earlier one.
                MessageDialog.SetNewTcsBool();
                MessageDialog.Ask(TranslationsService.GetLabel(Label.Attention),
                                  TranslationsService.GetLabel(Label.DeleteInventoryConfirmation),
                                  string.Empty,
                                  TranslationsService.GetLabel(Label.BoInventory),
                                  () => MessageDialog.TcsBool.TrySetResult(true),
                                  () => MessageDialog.TcsBool.TrySetResult(false));
                // Waits until the user taps one of the two dialog buttons; the first one resolves
                // to true, the second to false.
                bool delete = await MessageDialog.GetTcsBoolResult();

                if (delete)
                {
                    await boiSyncService.DeleteInventoryReportAsync(backOfficeInventoryId);
                }

                // The list is reloaded whether or not the user confirmed, so a swiped row is shown
                // again after a refusal.
                await UpdateBackOfficeInventoriesAsync();
            }
            finally
            {
                // Reset in finally so a failing dialog or deletion does not leave the screen
                // blocked.
                IsBusy = false;
            }
        }

        private async Task ExecuteShowBackOfficeInventory(BackOfficeInventoryCell cell)
        {
            try
            {
                // Opens the detail screen with the inventory id and waits for it to close with its
                // bool result, which is not used here.
                await NavigationService.Navigate<BackOfficeInventoryViewModel, string, bool>(cell.Id);
            }
            finally
            {
                // Reloads after the detail screen closes, even when navigation throws, so changes
                // made there appear in the list.
                await UpdateBackOfficeInventoriesAsync();
            }
        }

        protected async Task LoadBackOfficeInventoriesAsync()
        {
            // A load requested while busy is dropped, not queued.
            if (IsBusy)
            {
                return;
            }

            try
            {
                IsBusy = true;
                await UpdateBackOfficeInventoriesAsync();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Builds the cell for an id at the collection's request; returns null if the id is no
        /// longer in the current list or the service has no line for it.
        /// </summary>
        private BackOfficeInventoryCell LoadBackOfficeInventoryCell(ObjectId oId)
        {
            int num = backOfficeInventoriesIds.IndexOf(oId);
            if (num < 0)
            {
                return null;
            }

            InventoryLine line = boiSyncService.GetBackOfficeInventoryLine(oId.Id);
            if (line == null)
            {
                return null;
            }

            // The line gets the object type carried by the id before the cell wraps it.
            line.ObjectType = oId.ObjectType;

            return new BackOfficeInventoryCell(CultureAndGlobalizationService, ci => NewControlService.GetControlInfoGeneral( ci), line)
                   {
                           DeleteCommand = DeleteBackOfficeInventoryCommand,
                           IsLast = num == backOfficeInventoriesIds.Count - 1,
                           IsEven = num % 2 == 0
                   };
        }
    }
}
