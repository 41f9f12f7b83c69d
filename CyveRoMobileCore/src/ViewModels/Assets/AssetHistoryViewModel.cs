/*
 * View model for an asset's history tab. It lists the asset's intervention lines as a list of ids
 * in a lazy-load collection, and builds each row through GetCell from the asset service's local
 * data. Search text, whether typed, cleared or read from a QR code, flows into
 * StartNewSearchAsync, which runs only one list refresh at a time and folds queued requests into
 * the newest one. A single sync-and-refresh command runs when the tab is selected or appears while
 * selected. It is cancelled when the tab is deselected or the parent view disappears, until
 * isSyncDone records one complete, uncancelled run.
 */
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.PaginatedSync.AssetInterventionHistories;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Commands;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.Assets
{
    public class AssetHistoryViewModel : AssetChildViewModel
    {



        /// <summary>
        /// A plain auto-property that raises no change notice by itself; StartIndtProgress and
        /// StopIndtProgress set it and then raise PropertyChanged explicitly so bindings update.
        /// </summary>
        public bool IsIndeterminateProgressVisible { get; set; } = false;

        #region fields

        public MvxCommand<DownloadedFileVM> viewFileCommand;

        private readonly IAssetInterventionHistoryPaginatedSyncService assetInterventionHistoryPaginatedSyncService;

        private readonly IAssetsService assetsService;

        private readonly IBackOfficeParametersService backOfficeParametersService;

        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;

        private readonly IFlashQRCodeService flashQRCodeService;

        private readonly IMessageDialog messageDialog;

        private readonly ITranslationsService translationsService;

        private IMvxAsyncCommand? clearCommand;

        private IMvxAsyncCommand? qrCodeCommand;

        private MvxAsyncCommand? syncAndRefreshCommand;

        /// <summary>
        /// Used as an async mutex around toSearch, because a C# lock cannot be held across the
        /// awaits in StartNewSearchAsync.
        /// </summary>
        private readonly SemaphoreSlim searchLock = new SemaphoreSlim(1);

        /// <summary>
        /// Pending search requests. A non-empty list means a search is running, and only the last
        /// entry is used for the follow-up search.
        /// </summary>
        private readonly List<string> toSearch = new List<string>();

        /// <summary>
        /// Becomes true only when a sync and the refresh after it both finish without cancellation.
        /// While it is false, selecting the tab starts the sync again and leaving the tab cancels
        /// it.
        /// </summary>
        private bool isSyncDone = false;

        private string searchText = string.Empty;

        #endregion fields

        #region constructors

        public AssetHistoryViewModel(
            ICheckAuthService checkAuthService,
            IBackOfficeParametersService backOfficeParametersService,
            IMvxLogProvider mvxLogProvider,
            INewControlService newControlService,
            ICurrentEditingDocument currentEditingDocument,
            IFlashQRCodeService flashQRCodeService,
            ITranslationsService translationsService,
            IAssetsService assetsService,
            IAssetInterventionHistoryPaginatedSyncService assetInterventionHistoryPaginatedSyncService,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            IMessageDialog messageDialog)
                : base(checkAuthService, mvxLogProvider, newControlService, currentEditingDocument)
        {
            this.assetsService = assetsService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.translationsService = translationsService;
            this.assetInterventionHistoryPaginatedSyncService = assetInterventionHistoryPaginatedSyncService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.flashQRCodeService = flashQRCodeService;
            // GetCell is the factory the collection calls to build the row view model for an id.
            Interventions = new SuperLazyLoadCellCollection<AssetHistoryLineVM>(GetCell);
            this.messageDialog = messageDialog;
        }

        #endregion constructors

        #region HistoryViewModel

        /// <summary>
        /// Both commands are created on first access and reused after that.
        /// </summary>
        public IMvxAsyncCommand ClearSearchCommand => clearCommand ?? (clearCommand = new MvxAsyncCommand(ExecuteClearSearch));

        public IMvxAsyncCommand FlashQRCodeCommand => qrCodeCommand ?? (qrCodeCommand = new MvxAsyncCommand(ExecuteFlashQRCode));

        /// <summary>
        /// liste des cellules a afficher
        /// </summary>
        public SuperLazyLoadCellCollection<AssetHistoryLineVM> Interventions { get; private set; }

        /// <summary>
        /// Read from the back-office parameters on every get; no change notice is raised if the
        /// parameter changes.
        /// </summary>
        public bool IsQrCodeVisible
            => backOfficeParametersService
                .GetAssetHistoryParameters()
                .IsDisplayQrCode;

        /// <summary>
        /// Est ce que l'Id de l'asset est obligatoire pour sync les manageGroups => pour les commentaires
        /// </summary>
        public override bool Required => false;

        /// <summary>
        /// Barre de recherche
        /// </summary>
        public string SearchText
        {
            get => searchText;
            set
            {
                // The field is updated and the change is raised first. The search then starts
                // without being awaited, so the setter returns at once.
                UpdateSearchText(value);
                StartNewSearch(searchText);
            }
        }

        /// <summary>
        /// Titre de l'onglet
        /// </summary>
        public override string ViewTitle => translationsService.GetLabel(Label.History).ToUpper();

        /// <summary>
        /// Created once so that Cancel reaches the same MvxAsyncCommand instance that ExecuteAsync
        /// started; that command passes its cancellation token to SyncAndRefresh.
        /// </summary>
        private MvxAsyncCommand SyncAndRefreshCommand
        {
            get
            {
                syncAndRefreshCommand = syncAndRefreshCommand ?? new MvxAsyncCommand(SyncAndRefresh);
                return syncAndRefreshCommand;
            }
        }

        /// <summary>
        /// En cas de premier chargement ou d'ouverture du fichier, on refresh de toute facon
        /// </summary>
        /// <returns></returns>
        public override async Task InitializeChild()
        {
            try
            {
                // Loads the ids already stored locally, with no search filter; a failure is only
                // logged.
                await RefreshList();
            }
            catch (Exception ex)
            {
                MvxLog.Trace(ex.Message);
                MvxLog.Trace(ex.StackTrace);
            }
        }

        /// <summary>
        /// sur laParentViewModel on annule la syncro si isSyncDone = false
        /// </summary>
        public override void ParentViewDisappearing()
        {
            base.ParentViewDisappearing();
            // A finished sync has nothing to cancel, and leaving the flag false lets a later
            // selection start it again.
            if (!isSyncDone)
                SyncAndRefreshCommand.Cancel();
        }

        /// <summary>
        /// appelé quand la vue apparait
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Sync starts on appearance only for the selected tab; the command is not awaited.
            if (Selected && !isSyncDone)
                SyncAndRefreshCommand.ExecuteAsync();
        }

        /// <summary>
        /// on annule la syncro si isSyncDone = false
        /// </summary>
        public override void ViewDeselected()
        {
            base.ViewDeselected();

            if (!isSyncDone)
                SyncAndRefreshCommand.Cancel();
        }

        /// <summary>
        /// On sync si on n'a pas fait de synchro
        /// </summary>
        public override void ViewSelected()
        {
            base.ViewSelected();

            // Not awaited, so selection returns at once while the sync runs under the command's
            // token.
            if (!isSyncDone)
                SyncAndRefreshCommand.ExecuteAsync();
        }

        /// <summary>
        /// method to execute the clear search command
        /// </summary>
        /// <returns></returns>
        private async Task ExecuteClearSearch()
        {
            // Unlike the SearchText setter, this path awaits the search, so the command finishes
            // only after the list is refreshed.
            UpdateSearchText(string.Empty);
            await StartNewSearchAsync(searchText);
        }

        /// <summary>
        /// method to execute the flash QR code command
        /// </summary>
        /// <returns></returns>
        private async Task ExecuteFlashQRCode()
        {
            try
            {
                // A null or empty code leaves the current search unchanged; a cancelled scan ends
                // in the empty TaskCanceledException handler.
                var partCode = await flashQRCodeService.GetQRCodeAsync();
                if (!String.IsNullOrEmpty(partCode))
                {
                    UpdateSearchText(partCode);
                    await StartNewSearchAsync(searchText);
                }
            }
            catch (TaskCanceledException) { }
        }

        /// <summary>
        /// method to get a single cell
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private AssetHistoryLineVM GetCell(ObjectId objectId)
        {
            // Throws when the id object or its Id is null or empty.
            if (string.IsNullOrEmpty(objectId?.Id))
                throw new ArgumentNullException(nameof(objectId));

            // A null result means the line is not in local storage yet, so a placeholder row with
            // the loading label and "..." as code is returned instead.
            var line = assetsService.GetAssetInterventionLine(objectId.Id);

            // si necessaire on charge l'objet
            if (line == null)
            {
                var assetInterventionHistoryLine = new AssetHistoryLineVM
                {
                    Id = objectId.Id,
                    Title = translationsService.GetLabel(Label.LoadingMessage),
                    Code = "..."
                };
                return assetInterventionHistoryLine;
            }

            // The position in ObjectIds drives striping and the last-row flag. With 3 ids, indexes
            // 0 and 2 are even and index 2 is last. An id that is missing gives -1, which makes
            // IsEven false and IsLast false unless the list is empty.
            var idxOfLine = Interventions.ObjectIds.IndexOf(objectId);
            var assetHistoryLineVM = new AssetHistoryLineVM
            {
                Id = line.Id,
                Code = line.Code,
                Title = line.Title,
                EndDateString = GetDateStringFromUtcAndOffset(line.EndDateUtc, line.EndDateOffset),
                Technician = GetTechnicianName(line),
                Technology = line.Technology,
                State = line.State,
                WorkType = line.WorkType,
                IsEven = idxOfLine % 2 == 0,
                IsLast = idxOfLine == Interventions.ObjectIds.Count - 1
            };

            return assetHistoryLineVM;
        }

        /// <summary>
        /// Rebuilds the local time from the stored UTC value and offset, then formats it with the
        /// culture service.
        /// </summary>
        private string GetDateStringFromUtcAndOffset(DateTime dateUtc, TimeSpan offset)
        {
            DateTimeOffset date = cultureAndGlobalizationService.FromUtcAndOffset(dateUtc, offset);
            return cultureAndGlobalizationService.DisplayDate(date);
        }

        /// <summary>
        /// First name "A" and last name "B" give "A - B". If only one is present, that one is
        /// returned alone. If neither is present, or line is null, the result is an empty string.
        /// </summary>
        private string GetTechnicianName(AssetInterventionLine? line)
        {
            bool hasFirstName = !string.IsNullOrEmpty(line?.TechnicianFirstName);
            bool hasLastName = !string.IsNullOrEmpty(line?.TechnicianLastName);
            if (hasFirstName && hasLastName)
                return string.Format(CultureInfo.CurrentCulture, "{0} - {1}", line!.TechnicianFirstName, line.TechnicianLastName);
            else if (hasFirstName)
                return line!.TechnicianFirstName!;
            else if (hasLastName)
                return line!.TechnicianLastName!;
            else
                return string.Empty;
        }

        /// <summary>
        /// method to refresh the list
        /// </summary>
        /// <returns></returns>
        private async Task RefreshList(string? searchText = null)
        {
            MvxLog.Debug("RefreshList start");

            // Null searchText means no filter. The query takes CancellationToken.None, so
            // cancelling the sync command does not stop this step.
            var objectIds = await assetsService.GetAssetInterventionHistoryLights(Asset.Id, searchText, CancellationToken.None);

            // on recupere le list de id
            await GetAsyncDispatcher().ExecuteOnMainThreadAsync(() =>
            {
                Interventions.ObjectIds.Clear();
                Interventions.ObjectIds.ReplaceWith(objectIds);
            }, false);

            MvxLog.Debug("RefreshList end");
        }

        private async Task StartIndtProgress()
        {
            IsIndeterminateProgressVisible = true;

            await RaisePropertyChanged(() => IsIndeterminateProgressVisible);
        }

        private void StartNewSearch(string text)
        {
            // Runs on the thread pool without being awaited, so the property setter never waits
            // for the query.
            Task.Run(async () =>
            {
                await StartNewSearchAsync(text);
            });
        }

        /// <summary>
        /// methode de recherche
        /// </summary>
        /// <param name="textToSearch">text to search</param>
        /// <returns></returns>
        private async Task StartNewSearchAsync(string textToSearch)
        {
            textToSearch = textToSearch ?? string.Empty;

            bool doSearch = false;
            await searchLock.WaitAsync();
            // Only the caller that finds the list empty runs the search; callers that arrive while
            // it is running just add their text and return.
            doSearch = toSearch.Count == 0;
            toSearch.Add(textToSearch ?? string.Empty);
            searchLock.Release();

            if (doSearch)
            {
                bool doNewSearch = false;
                string newSearch = string.Empty;
                try
                {
                    var stopwatch = new Stopwatch();
                    stopwatch.Start();
                    MvxLog.Trace("Begin search on " + textToSearch);

                    await RefreshList(textToSearch);

                    MvxLog.Trace(string.Format(CultureInfo.CurrentCulture, "End  search on {0}. Take {1} ms", textToSearch, stopwatch.ElapsedMilliseconds));
                }
                finally
                {
                    // Runs in finally so the list is reset even if RefreshList throws; otherwise
                    // it would stay non-empty and every later request would only be queued.
                    await searchLock.WaitAsync();
                    // Requests that arrived during the run are folded into the newest one. If "a"
                    // is running and "ab" and "abc" are added, the list is [a, ab, abc] and only
                    // "abc" runs next.
                    if (toSearch.Count > 1)
                    {
                        doNewSearch = true;
                        newSearch = toSearch.Last();
                    }
                    // Cleared before the recursive call, so that call finds the list empty and
                    // performs the search itself.
                    toSearch.Clear();
                    searchLock.Release();
                }
                if (doNewSearch)
                    await StartNewSearchAsync(newSearch);
            }
        }

        private async Task StopIndtProgress()
        {
            IsIndeterminateProgressVisible = false;

            await RaisePropertyChanged(() => IsIndeterminateProgressVisible);
        }

        private async Task SyncAndRefresh(CancellationToken cancellationToken)
        {
            bool isAuthenticationDenied = false;
            try
            {
                // on sync l'historique des interventions de l'asset
                await StartIndtProgress();
                await assetInterventionHistoryPaginatedSyncService.SyncAssetInteventionHistory(Asset.Id, false, cancellationToken);
                // Returning before isSyncDone is set means a later selection or appearance starts
                // the sync again.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // Refreshes with the current search text, so the filter the user set is kept after
                // the sync.
                await RefreshList(searchText);
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                MvxLog.Debug("SyncAndRefresh completely done");
                isSyncDone = true;
            }
            catch (GMException gmex)
            {
                // When authentication is denied, no message is shown and the finally block leaves
                // the progress indicator as it is.
                isAuthenticationDenied = await CheckAuthService.CheckIsAuthenticationDenied(this, gmex, true);

                if (!isAuthenticationDenied)
                    messageDialog.SendLightMessage(gmex.GetDisplaybleMessage());
            }
            finally
            {
                if (!isAuthenticationDenied)
                    await StopIndtProgress();
            }
        }

        /// <summary>
        /// mise a jour du texte a rechercher
        /// </summary>
        /// <param name="text"></param>
        private void UpdateSearchText(string text)
        {
            // A null value becomes an empty string. MvvmCross SetProperty raises PropertyChanged
            // only when the value actually changes.
            text = text ?? string.Empty;
            SetProperty(ref searchText, text, nameof(SearchText));
        }

        #endregion HistoryViewModel
    }
}
