/*
 * Builds the rows of a sync status screen from a snapshot of the current sync info, and keeps them
 * up to date from messenger messages. Initialize loads the rows under the busy flag and a progress
 * view, and only then subscribes on the main thread to SyncInfoServiceMessage. Each incoming
 * message updates the row for its work type. A long press on a row either asks the scheduler for a
 * sync of that row's work type or toggles the expansion of the log row. Row height changes reach
 * the view through the ReloadRow interaction, using the row's index in section 0.
 */
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Sal.Scheduler;
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Interactions;
using DMA.Common.Enums;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels
{
    public class SyncInfoViewModel : LifeViewModel
    {
        /// <summary>
        /// InitInfoLines replaces this list as a whole, and Lines returns this same reference, so a
        /// view that binds before initialization sees an empty list until the change for Lines is
        /// raised.
        /// </summary>
        private List<SyncInfoLineViewModel> infoLines = new List<SyncInfoLineViewModel>();

        private readonly IMainSettings mainSettings;
        private readonly IMvxMessenger mvxMessenger;
        private readonly INewControlService newControlService;
        private readonly ISchedulerService schedulerService;
        private readonly ISyncInfoService syncInfoService;
        private readonly IXamarinEssentialsService xamarinEssentialsService;
        private readonly IBackOfficeParametersService backOfficeParametersService;

        private MvxAsyncCommand<SyncInfoLineViewModel> longPressCommand;
        private MvxInteraction<ReloadRowInteraction> reloadRow;
        private MvxAsyncCommand showLogsCommand;
        private MvxSubscriptionToken tokenSyncInfoService;


        public SyncInfoViewModel(IBackOfficeConfigService backOfficeConfigService,
                                 ICheckAuthService checkAuthService,
                                 ICultureAndGlobalizationService cultureAndGlobalizationService,
                                 IProgressView progressView,
                                 IMessageDialog messDial,
                                 IMvxMessenger mvxMessenger,
                                 ITranslationsService transService,
                                 IMvxNavigationService navigationService,
                                 IMainSettings mainSettings,
                                 IMvxLogProvider mvxLogProvider,
                                 INewControlService newControlService,
                                 ISchedulerService schedulerService,
                                 ISyncInfoService syncInfoService,
                                 IXamarinEssentialsService xamarinEssentialsService,
                                 IBackOfficeParametersService backOfficeParametersService) : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, mvxLogProvider, cultureAndGlobalizationService, newControlService)
        {
            this.mainSettings = mainSettings;
            this.mvxMessenger = mvxMessenger;
            this.newControlService = newControlService;
            this.schedulerService = schedulerService;
            this.syncInfoService = syncInfoService;
            this.xamarinEssentialsService = xamarinEssentialsService;
            this.backOfficeParametersService = backOfficeParametersService;
        }

        public List<SyncInfoLineViewModel> Lines => infoLines;
        public IMvxAsyncCommand<SyncInfoLineViewModel> LongPressCommand
        {
            get
            {
                // Created on first read; every later read returns the same instance.
                longPressCommand = longPressCommand ?? new MvxAsyncCommand<SyncInfoLineViewModel>(ExecuteLongPress);
                return longPressCommand;
            }
        }
        public IMvxInteraction<ReloadRowInteraction> ReloadRow
        {
            get
            {
                // UpdateLineSize raises a reload only when this field is non-null, so reloads are
                // skipped until the view has read ReloadRow at least once.
                reloadRow = reloadRow ?? new MvxInteraction<ReloadRowInteraction>();
                return reloadRow;
            }
        }
        public IMvxAsyncCommand ShowLogsCommand
        {
            get
            {
                showLogsCommand = showLogsCommand ?? new MvxAsyncCommand(ExecuteShowLogsCommand);
                return showLogsCommand;
            }
        }


        public string TitleViewLabel => TranslationsService.GetLabel(Label.M263_Title);


        public override async Task Initialize()
        {
            await base.Initialize();
            // InitSyncInfoAsync returns at once while IsBusy is true, so clearing it here lets the
            // first load run.
            IsBusy = false;

            await InitSyncInfoAsync();

            // Subscribing after the rows are built means the handler's lookups in Lines find them;
            // messages published before this point are not received by this screen.
            SubscribeMessages();
        }

        /// <summary>
        /// Unsubscribes before the base teardown when the view is finishing, so no sync message
        /// reaches this screen after it is closed; a recreated view keeps receiving updates.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing)
        {
            if (viewFinishing)
                UnsubscribeMessages();
            base.ViewDestroy(viewFinishing);
        }


        //COMMAND LOOKUP. Gestire le azioni premute dall'utente
        private async Task ExecuteLongPress(SyncInfoLineViewModel line)
        {
            try
            {
                await Task.Run(() =>
                {
                    if (line.AsyncWorkType.HasValue)
                    {
                        xamarinEssentialsService.Vibrate();
                        schedulerService.RequestSync(line.AsyncWorkType.Value, null, GetType().Name);
                    }
                    else
                    {
                        line.IsExtended = !line.IsExtended;
                        mainSettings.IsSchedulerLogLineExtended = line.IsExtended;
                        // This call posts the row reload back to the main thread, because this
                        // code runs off it.
                        UpdateLineSize(line);
                    }
                });
            }
            catch (Exception ex)
            {
                MvxLog.Error(ex.Message);
            }
        }
        private async Task ExecuteShowLogsCommand()
        {
            await NavigationService.Navigate<LogsViewModel>();
        }
        
        private string FormatProgress(PaginatedSyncProgressMessage message)
        {
            return FormatProgress(message.Count, message.Max);
        }
        /// <summary>
        /// For example, count 3 and max 10 give "3 / 10"; a null value interpolates as empty, so a
        /// null count with max 10 gives " / 10".
        /// </summary>
        private string FormatProgress(int? count, int? max)
        {
            return $"{count} / {max}";
        }
        /// <summary>
        /// The log row, built from the Unknown entry, always comes first. The other rows are
        /// appended in a fixed order, each guarded by its controls or rights. alternateShadow grows
        /// only when a row is added, so shading alternates over the rows actually shown: the first
        /// gets true, the second false, and so on.
        /// </summary>
        private void InitInfoLines()
        {
            var syncInfo = syncInfoService.GetCurrentSyncInfo();
            var alternateShadow = 0;
            var keepExpanded = mainSettings.IsSchedulerLogLineExtended;

            // Only the log row shows history text, and its expanded state comes from the saved
            // setting; the other rows show the single current Value.
            infoLines = new List<SyncInfoLineViewModel>
            {
                new SyncInfoLineViewModel(TranslationsService.GetLabel(Label.M262_Error), syncInfo[AsyncWorkType.Unknown].Date, PrepareLogHistory(syncInfo[AsyncWorkType.Unknown].ValueHistory), syncInfo[AsyncWorkType.Unknown].PercentProgress, alternateShadow++ % 2 == 0, isExtended: keepExpanded)
            };

            // The asset row needs only the control to be visible, not enabled, or a shared READ
            // right or higher.
            if (newControlService.GetControlInfoGeneral(ControlIdentifier.ASSET_ASSETSYNCRO).Visible ||
                newControlService.IsSharedRightDocumentEqualOrMore(RightDocumentCode.ASSETSYNC, RightDocumentTypes.READ))
            {
                infoLines.Add(new SyncInfoLineViewModel(TranslationsService.GetLabel(Label.M258_AssetSyncCount), syncInfo[AsyncWorkType.AssetSync].Date, syncInfo[AsyncWorkType.AssetSync].Value, syncInfo[AsyncWorkType.AssetSync].PercentProgress, alternateShadow++ % 2 == 0, AsyncWorkType.AssetSync));
            }

            var controlWorkRequestSend = newControlService.GetControlInfoGeneral(ControlIdentifier.WORKREQUEST_SEND);
            if (controlWorkRequestSend.Enabled && controlWorkRequestSend.Visible)
            {
                infoLines.Add(new SyncInfoLineViewModel(TranslationsService.GetLabel(Label.M254_WorkRequestSend), syncInfo[AsyncWorkType.WorkRequestSend].Date, syncInfo[AsyncWorkType.WorkRequestSend].Value, syncInfo[AsyncWorkType.WorkRequestSend].PercentProgress, alternateShadow++ % 2 == 0, AsyncWorkType.WorkRequestSend));
            }
            var controlWorkRequestSync = newControlService.GetControlInfoGeneral(ControlIdentifier.WORKREQUEST_SYNC);
            if (controlWorkRequestSync.Enabled && controlWorkRequestSync.Visible)
            {
                infoLines.Add(new SyncInfoLineViewModel(TranslationsService.GetLabel(Label.M255_WorkRequestSync), syncInfo[AsyncWorkType.WorkRequestSync].Date, syncInfo[AsyncWorkType.WorkRequestSync].Value, syncInfo[AsyncWorkType.WorkRequestSync].PercentProgress, alternateShadow++ % 2 == 0, AsyncWorkType.WorkRequestSync));
            }

            var controlWorkOrderSendAuth = newControlService.GetControlInfoGeneral(ControlIdentifier.WORKORDERSYNC_WO_AUTH);
            var controlWorkOrderSend = newControlService.GetControlInfoGeneral(ControlIdentifier.WORKORDER_SEND);
            var viewWorkOrderSend = false;

            // With RightsByButton, either the auth control or the send control being enabled and
            // visible is enough; otherwise only the auth control counts. For example, with auth
            // hidden and send enabled and visible, the row appears only when RightsByButton is
            // true.
            if (backOfficeParametersService.GetSchedulerParameters().RightsByButton)
                viewWorkOrderSend = (controlWorkOrderSendAuth.Enabled && controlWorkOrderSendAuth.Visible)
                                    || (controlWorkOrderSend.Enabled && controlWorkOrderSend.Visible);
            else
                viewWorkOrderSend = (controlWorkOrderSendAuth.Enabled && controlWorkOrderSendAuth.Visible);


            if (viewWorkOrderSend)
            {
                infoLines.Add(new SyncInfoLineViewModel(TranslationsService.GetLabel(Label.M252_WorkOrderSend), syncInfo[AsyncWorkType.WorkOrderSend].Date, syncInfo[AsyncWorkType.WorkOrderSend].Value, syncInfo[AsyncWorkType.WorkOrderSend].PercentProgress, alternateShadow++ % 2 == 0, AsyncWorkType.WorkOrderSend));
            }

            // The work order sync row depends on the WORKORDER_SEND control alone, whatever the
            // scheduler parameter says.
            if (controlWorkOrderSend.Enabled && controlWorkOrderSend.Visible)
            {
                infoLines.Add(new SyncInfoLineViewModel(TranslationsService.GetLabel(Label.M253_WorkOrderSync), syncInfo[AsyncWorkType.WorkOrderSync].Date, syncInfo[AsyncWorkType.WorkOrderSync].Value, syncInfo[AsyncWorkType.WorkOrderSync].PercentProgress, alternateShadow++ % 2 == 0, AsyncWorkType.WorkOrderSync));
            }

        }
        /// <summary>
        /// A busy check prevents a second load from overlapping a running one. A GMException shows
        /// its displayable message; any other exception shows its inner exception's message when
        /// there is one, else its own. The finally block clears the busy flag and hides the
        /// progress view on every path.
        /// </summary>
        private async Task InitSyncInfoAsync()
        {
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;

                ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.G206_ProgressViewDefaultTitle));

                InitInfoLines();

                ProgressView.HideProgressView();

                // The list reference was replaced, so the change for Lines must be raised for the
                // view to pick up the new rows.
                await RaisePropertyChanged(() => Lines);
            }
            catch (GMException ex)
            {
                ProgressView.HideProgressView();
                MessageDialog.SendMessage(ex.GetDisplaybleMessage(), TranslationsService.GetLabel(Label.G112_ConfirmMessageTitleLabel));
            }
            catch (Exception ex)
            {
                ProgressView.HideProgressView();
                var errMess = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                MessageDialog.SendMessage(errMess, TranslationsService.GetLabel(Label.G112_ConfirmMessageTitleLabel));
            }
            finally
            {
                IsBusy = false;
                ProgressView.HideProgressView();
            }
        }
        private void OnReceiveSyncInfoServiceMessage(SyncInfoServiceMessage message)
        {
            // Messages of the Unknown type go to the log row and add to its text; all other types
            // overwrite the value of the row whose work type matches.
            if (message.WorkType == AsyncWorkType.Unknown)
            {
                var line = Lines.FirstOrDefault(o => !o.AsyncWorkType.HasValue);
                if (line != null && message != null)
                {
                    // This drops the "-" placeholder from PrepareLogHistory before the first
                    // message is added. First message "A" then gives "A" plus a newline, not "A",
                    // a newline and "-".
                    if (!String.IsNullOrEmpty(line.Value) && line.Value.Equals("-"))
                        line.Value = String.Empty;

                    // Newest text goes on top: a value of "B" plus a newline, followed by message
                    // "C", becomes "C", newline, "B", newline.
                    line.Value = message.Value + StringHelper.NewLine + line.Value;
                    line.PercentProgress = message.PercentProgress;
                }
                // This is called even when no log row was found; IndexOf then finds nothing and no
                // reload is raised.
                UpdateLineSize(line);
            }
            else
            {
                // Messages for work types whose row is hidden find no line and are ignored.
                var line = Lines.FirstOrDefault(o => o.AsyncWorkType == message.WorkType);
                if (line != null && message != null)
                {
                    line.Value = message.Value;
                    line.PercentProgress = message.PercentProgress;
                    // The date label keeps its previous text when a message carries no date.
                    if (!String.IsNullOrEmpty(message.Date))
                        line.DateLabel = message.Date;
                }
            }
        }
        /// <summary>
        /// Null or empty history gives the "-" placeholder. Otherwise entries are written from last
        /// to first, each followed by a newline, so ["a","b","c"] gives c, b, a with a trailing
        /// newline.
        /// </summary>
        private string PrepareLogHistory(List<string> valueHistory)
        {
            var stringBuilder = new StringBuilder();

            if (valueHistory == null || valueHistory.Count == 0)
                stringBuilder.Append("-");
            else
            {
                for (int i = 0; i < valueHistory.Count; i++)
                {
                    stringBuilder.Append(valueHistory[(valueHistory.Count - 1) - i]);
                    stringBuilder.Append(StringHelper.NewLine);
                }
            }

            return stringBuilder.ToString();
        }
        private void SubscribeMessages()
        {
            // The handler runs on the main thread, so the row property changes it makes happen on
            // the UI thread.
            tokenSyncInfoService = mvxMessenger.SubscribeOnMainThread<SyncInfoServiceMessage>(message => OnReceiveSyncInfoServiceMessage(message));
        }
        private void UnsubscribeMessages()
        {
            // The null check and the reset make repeated calls harmless, and a later
            // SubscribeMessages can set a new token.
            if (tokenSyncInfoService != null)
            {
                mvxMessenger.Unsubscribe<SyncInfoServiceMessage>(tokenSyncInfoService);
                tokenSyncInfoService.Dispose();
                tokenSyncInfoService = null;
            }
        }
        private void UpdateLineSize(SyncInfoLineViewModel line)
        {
            // The reload runs on the main thread. Section is always 0, and Row is the line's
            // current position in Lines; a line not found in the list raises nothing.
            AsyncDispatcher.ExecuteOnMainThreadAsync(() =>
            {
                if (reloadRow != null)
                {
                    var lineIndex = Lines.IndexOf(line);
                    if (lineIndex != -1)
                    {
                        reloadRow.Raise(new ReloadRowInteraction { Section = 0, Row = lineIndex });
                    }
                }
            });
        }
    }
}
