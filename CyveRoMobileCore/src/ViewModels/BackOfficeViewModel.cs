/*
 * Drives a back-office debug configuration screen, where the app is configured either from a
 * scanned QR code or from a configuration picked from a list. On Zebra devices the scan text comes
 * from a text-entry dialog, and on other devices it comes from the flash service. The text is then
 * parsed into a QRCode and checked by the back-office config service before the config is applied.
 * After a successful update, the app navigates to the home screen if a user is connected and the
 * network is initialized, and to user connection otherwise. IsBusy keeps the flash and list-config
 * commands from overlapping, and the progress view is hidden in their finally blocks. Two further
 * commands open the logs screen and clear local sync data.
 */
#region

using DMA.Common.Enums;
using DMA.Common.Errors;
using DMA.Common.Format;
using CyveRo.Mobile.Core.Helpers;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DMA.Common;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.ViewModels.Common;

#endregion

namespace CyveRo.Mobile.Core.ViewModels
{
    public class BackOfficeViewModel : LifeViewModel
    {
        #region readonly

        private readonly IClearDataService clearService;
        /// <summary>
        /// Built once in the constructor from every ConfigWanted value, in enum order, and exposed
        /// unchanged through Configs.
        /// </summary>
        private readonly List<ConfigWanted> configs;
        private readonly IDeviceInfo deviceInfo;
        private readonly IFlashQRCodeService flashService;
        private readonly IJsonParser jsonParser;
        private readonly ILogsService logsService;
        private readonly IMainSettings settings;

        #endregion

        public BackOfficeViewModel(ICheckAuthService checkAuthService,
                                   IProgressView progressView,
                                   IMessageDialog messDial,
                                   ITranslationsService transService,
                                   IBackOfficeConfigService backOfficeConfigService,
                                   IMvxNavigationService navigationService,
                                   IMvxLogProvider mvxLogProvider,
                                   IFlashQRCodeService flashService,
                                   ILogsService logsService,
                                   IMainSettings settings,
                                   IJsonParser jsonParser,
                                   ICultureAndGlobalizationService cultureAndGlobalizationService,
                                   INewControlService newControlService,
                                   IClearDataService clearService,
                                   IDeviceInfo deviceInfo)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, mvxLogProvider, cultureAndGlobalizationService, newControlService)
        {
            this.flashService = flashService;
            this.logsService = logsService;
            this.settings = settings;
            this.jsonParser = jsonParser;
            this.clearService = clearService;
            this.deviceInfo = deviceInfo;
            configs = Enum.GetValues(typeof(ConfigWanted)).Cast<ConfigWanted>().ToList();
        }

        public override void Prepare()
        {
            base.Prepare();
            // Clears the busy flag after base preparation, so the flash and config commands are
            // not blocked when the screen opens.
            IsBusy = false;
        }

        #region Constants

        public string HeaderTitle
        {
            get => TranslationsService.GetLabel(Label.ConfigurationDebug);
        }

        public string SubHeaderTitle
        {
            get => TranslationsService.GetLabel(Label.BackOfficeWithColon);
        }

        public string ButtonQRCodeTitle
        {
            get => TranslationsService.GetLabel(Label.QRCode);
        }

        public string ChooseConfigPlaceholder
        {
            get => TranslationsService.GetLabel(Label.QRCode);
        }

        #endregion

        #region Properties

        public IEnumerable<ConfigWanted> Configs
        {
            get => configs;
        }

        /// <summary>
        /// Starts at None, and ExecuteGoFromDebugConfigCommand does nothing while it stays None.
        /// </summary>
        private ConfigWanted seletectedConfig = ConfigWanted.None;
        public ConfigWanted SelectedConfig
        {
            get => seletectedConfig;
            set
            {
                seletectedConfig = value;
                RaisePropertyChanged(() => SelectedConfig);
            }
        }

        /// <summary>
        /// Constant false; nothing in this class changes it.
        /// </summary>
        public bool ManualChoiceVisible
        {
            get => false;
        }

        #endregion

        #region Command

        private MvxAsyncCommand flashCommand;

        public IMvxAsyncCommand FlashCommand
        {
            get
            {
                // Created lazily on first read and then reused, so every binding shares one
                // command instance. The other command properties below follow the same pattern.
                flashCommand = flashCommand ?? new MvxAsyncCommand(ExecuteFlashCommand);
                return flashCommand;
            }
        }

        private MvxAsyncCommand goFromDebugConfigCommand;

        public IMvxCommand GoFromDebugConfigCommand
        {
            get
            {
                goFromDebugConfigCommand = goFromDebugConfigCommand ?? new MvxAsyncCommand(ExecuteGoFromDebugConfigCommand);
                return goFromDebugConfigCommand;
            }
        }

        private MvxAsyncCommand showLogsCommand;

        public IMvxAsyncCommand ShowLogsCommand
        {
            get
            {
                showLogsCommand = showLogsCommand ?? new MvxAsyncCommand(ExecuteShowLogs);
                return showLogsCommand;
            }
        }

        private MvxAsyncCommand resetSQLiteCommand;

        public IMvxCommand ResetSQLiteCommand
        {
            get
            {
                resetSQLiteCommand = resetSQLiteCommand ?? new MvxAsyncCommand(ExecuteResetSqLite);
                return resetSQLiteCommand;
            }
        }

        private async Task ExecuteShowLogs()
        {
            await NavigationService.Navigate<LogsViewModel>();
        }

        /// <summary>
        /// Does nothing unless a user is connected. Otherwise it asks for confirmation, clears the
        /// sync data and returns to the home screen.
        /// </summary>
        private async Task ExecuteResetSqLite()
        {
            if (settings.UserConnected)
            {
                // A fresh bool completion source must exist before Ask, because the Yes and Cancel
                // callbacks complete whichever TcsBool is current when they run.
                MessageDialog.SetNewTcsBool();
                MessageDialog.Ask("Yes", "Cancel", string.Empty, "Reset local SQLite DB ?",
                    () => MessageDialog.TcsBool.TrySetResult(true),
                    () => MessageDialog.TcsBool.TrySetResult(false));
                var isResetSQLiteDB = await MessageDialog.GetTcsBoolResult();
                if (isResetSQLiteDB)
                {
                    ProgressView.ShowProgressView("... Reset local SQLite DB ...");
                    try
                    {
                        // If clearing throws, navigation is skipped; the finally still hides the
                        // progress view and the exception leaves this method.
                        await clearService.ClearDataForClearSyncObjectsAsync();
                        await NavigationService.Navigate<HomeViewModel>();
                    }
                    finally
                    {
                        ProgressView.HideProgressView();
                    }
                }
            }
        }

        #endregion

        #region Command Execution

        /// <summary>
        /// Gets scan text, turns it into a validated QRCode and applies it. Errors are shown as
        /// dialogs rather than rethrown.
        /// </summary>
        protected async Task ExecuteFlashCommand(CancellationToken cancellationToken)
        {
            // Re-entry guard. A second tap while a scan or apply is running returns at once.
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                var result = string.Empty;
                if (!deviceInfo.IsZebraDevice())
                {
                    result = await flashService.GetQRCodeAsync();
                }
                else
                {
                    result = await GetZebraResult();
                }
                QRCode qrCode = null;
                // An empty or whitespace result, including the null GetZebraResult returns on
                // cancel, ends the command without parsing or applying anything.
                if (!string.IsNullOrWhiteSpace(result))
                {
                    qrCode = await GetQRCodeFromScan(result);
                    await ApplyConfigAsync(qrCode, cancellationToken);
                }
            }
            catch (GMException gmex)
            {
                // GMException covers the invalid-QR path from GetQRCodeFromScan. A message appears
                // only when the error is present and flagged ShowMessage.
                ProgressView.HideProgressView();
                if (gmex.Error != null && gmex.Error.ShowMessage)
                    MessageDialog.SendMessage(gmex.GetDisplaybleMessage(), TranslationsService.GetLabel(Label.Error));
            }
            catch (Exception ex)
            {
                ProgressView.HideProgressView();
                // Prefers the inner exception's message, so a wrapped failure shows its underlying
                // cause.
                var errMess = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                MessageDialog.SendMessage(errMess, TranslationsService.GetLabel(Label.Error));
            }
            finally
            {
                // Runs on every path, so a failure never leaves the screen locked as busy or stuck
                // with a visible progress view.
                IsBusy = false;
                ProgressView.HideProgressView();
            }
        }

        private async Task ExecuteGoFromDebugConfigCommand(CancellationToken cancellationToken)
        {
            // The condition guards the whole try statement. With None selected, or while busy,
            // nothing runs and IsBusy is left as it is.
            if (seletectedConfig != ConfigWanted.None && !IsBusy)
                try
                {
                    IsBusy = true;
                    ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.ConfigurationNoDot));
                    // If the update returns false, no navigation happens and the user stays on
                    // this screen.
                    if (await BackOfficeConfigService.UpdateConfigAsync(seletectedConfig, cancellationToken))
                    {
                        ProgressView.HideProgressView();
                        // Same destination rule as ApplyConfigAsync: home needs both a connected
                        // user and an initialized network.
                        if (settings.UserConnected && settings.NetworkInitialized)
                            await NavigationService.Navigate<HomeViewModel>();
                        else
                            await NavigationService.Navigate<UserConnectionViewModel>();
                    }
                }
                catch (GMException gmex)
                {
                    ProgressView.HideProgressView();
                    if (gmex.Error != null && gmex.Error.ShowMessage)
                        MessageDialog.SendMessage(gmex.GetDisplaybleMessage(), TranslationsService.GetLabel(Label.Error));
                }
                catch (Exception ex)
                {
                    ProgressView.HideProgressView();
                    MessageDialog.SendMessage(ex.Message, TranslationsService.GetLabel(Label.Error));
                }
                finally
                {
                    ProgressView.HideProgressView();
                    IsBusy = false;
                }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Either returns a QRCode that passes IsValidQRCode or logs an error and throws
        /// GMException. It never returns null.
        /// </summary>
        private async Task<QRCode> GetQRCodeFromScan(string scanned)
        {
            IGmError err = null;
            try
            {
                // Only Newtonsoft JsonException is turned into the invalid-QR error here. Any
                // other exception leaves unlogged and reaches the generic handler in
                // ExecuteFlashCommand.
                var qrCode = await jsonParser.DeserializeQRCodeAsync<QRCode>(scanned);
                // A code that parses but fails validation gets the same invalid-or-expired label
                // as malformed JSON, so the user sees one message for both.
                if (!BackOfficeConfigService.IsValidQRCode(qrCode))
                {
                    err = new GmSimpleError
                    {
                        Message = TranslationsService.GetLabel(Label.InvalidOrExpireQRCode)
                    };
                }
                else return qrCode;
            }
            catch (Newtonsoft.Json.JsonException jsonE)
            {
                // The parser's message is stored in StackTrace, so the logged entry keeps the JSON
                // failure detail that the user-facing label hides.
                err = new GmSimpleError
                {
                    Message = TranslationsService.GetLabel(Label.InvalidOrExpireQRCode),
                    StackTrace = jsonE.Message
                };
            }
            // Reached only when err was set by one of the two failure branches above. The error is
            // logged before it is thrown.
            await logsService.AddLogAsync(err);
            throw new GMException(err);
        }

        /// <summary>
        /// Shows a progress view that it does not hide itself. Its caller's finally hides it on
        /// every path.
        /// </summary>
        private async Task ApplyConfigAsync(QRCode qrCode, CancellationToken cancellationToken)
        {
            ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.ConfigurationNoDot));
            if (await BackOfficeConfigService.UpdateConfigAsync(qrCode, cancellationToken))
            {
                if (settings.UserConnected && settings.NetworkInitialized)
                    await NavigationService.Navigate<HomeViewModel>();
                else
                    await NavigationService.Navigate<UserConnectionViewModel>();
            }
        }
    
        /// <summary>
        /// Returns the text typed or scanned into the dialog, or null if the dialog is cancelled.
        /// </summary>
        private async Task<string> GetZebraResult()
        {
            // A fresh string completion source must be in place before the dialog opens, because
            // its OK and cancel callbacks complete TcsString.
            MessageDialog.SetNewTcsString();
            MessageDialog.AskTextForScan(TranslationsService.GetLabel(Label.Manuelle), TranslationsService.GetLabel(Label.Ok),
                        (d) => MessageDialog.TcsString.TrySetResult(d),
                        () => MessageDialog.TcsString.TrySetCanceled());
            try
            {
                // Cancelling the dialog calls TrySetCanceled, so awaiting the result throws
                // TaskCanceledException, which is caught below.
                return await MessageDialog.GetTcsStringResult();
            }
            catch (TaskCanceledException)
            { }
            return null;
        }
        #endregion
    }
}
