/*
 * Drives the sign-in screen: it shows the user and language pickers or a typed logon, checks the
 * inputs, authenticates, syncs and then opens the home screen. Prepare seeds the fields from
 * settings and fixes the sign-in mode once. Initialize then calls LoadDataAsync, which in picker
 * mode syncs configuration, users and languages and loads them into private lists. The chosen user
 * and language live in settings rather than in fields, so the getters resolve them against those
 * lists. The Connection command runs federated or classic sign-in, and after either one a full
 * sync runs when settings.UserConnected is true, before navigating home.
 */
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal;
using CyveRo.Mobile.Core.Sal.Federation;
using CyveRo.Mobile.Core.Sal.Sync;
using CyveRo.Mobile.Core.ViewModels.Common;
using DMA.Common.Enums;
using DMA.Common.Interfaces;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels
{
    /// <summary>
    /// The bool navigation parameter reaches Prepare(bool) as forceReconnect, which is read only by
    /// HeaderTitle to choose the re-authentication title.
    /// </summary>
    public class UserConnectionViewModel : LifeViewModel, IMvxViewModel<bool>
    {
        #region Constructor
        public UserConnectionViewModel(
            ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IGlobalSyncService globalSyncService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            ITemplateService<User> userService,
            ITemplateService<Language> langService,
            IMainSettings settings,
            IBackOfficeParametersService backOfficeParametersService,
            IAuthenticationService authenticationService,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            IClearDataService clearService,
            IFederationServiceFactory federationServiceFactory,
            INewControlService newControlService)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService,
                  navigationService, mvxLogProvider, cultureAndGlobalizationService, newControlService)
        {
            // Services used only here are kept in fields; the others go to the base class and are
            // reached through its properties, such as BackOfficeConfigService, ProgressView and
            // TranslationsService.
            this.federationServiceFactory = federationServiceFactory;
            this.authenticationService = authenticationService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.clearService = clearService;
            this.globalSyncService = globalSyncService;
            this.langService = langService;
            this.settings = settings;
            this.userService = userService;
        }
        #endregion
        #region Initialize & Prepare
        public override async Task Initialize()
        {
            // Initialize
            await base.Initialize();

            // IsBusy is cleared first because LoadDataAsync returns at once while it is true.
            IsBusy = false;

            // Setting des fields
            await LoadDataAsync();
        }

        public override void Prepare()
        {
            base.Prepare();
            // The password is always cleared, while logon and society are prefilled from the last
            // successful values kept in settings.
            password = string.Empty;
            logon = settings.LastUserLogOn;
            society = settings.LastSocietyLogOn;
            // forceReconnect is reset to false here, so Prepare(bool) must run after this method
            // for a true value to stick.
            forceReconnect = false;
            // The federation and logon flags are read only here; they drive the visibility
            // properties, the loading in LoadDataAsync and the branch taken in ExecuteConnection.
            isAdfsActivated = federationServiceFactory.Current != null;
            authenticateByLogOn = BackOfficeConfigService.AuthenticateByLogOn();
        }

        public void Prepare(bool parameter)
        {
            forceReconnect = parameter;
        }
        #endregion
        #region Private Fields
        private readonly IAuthenticationService authenticationService;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly IClearDataService clearService;
        private readonly IFederationServiceFactory federationServiceFactory;
        private readonly IGlobalSyncService globalSyncService;
        private readonly ITemplateService<Language> langService;
        private readonly IMainSettings settings;
        private readonly ITemplateService<User> userService;
        private bool authenticateByLogOn;
        private bool forceReconnect = false;
        private bool isAdfsActivated;
        /// <summary>
        /// The last loaded items; the public Languages and UserList build new lists from these with
        /// a placeholder added in front.
        /// </summary>
        private List<Language> languages = new List<Language>();
        private string logon = string.Empty;
        private string password = string.Empty;
        private string society = string.Empty;
        private List<User> userList = new List<User>();
        private IMvxAsyncCommand connection;
        private IMvxAsyncCommand showAboutNetworkCommand;
        private IMvxAsyncCommand showBackOfficeChoiceCommand;
        private IMvxAsyncCommand showLogsCommand;

        #endregion
        #region Private Static Fields
        /// <summary>
        /// Placeholder entries shown first in the pickers; their Id means nothing is chosen, and
        /// the setters turn it into an empty setting.
        /// </summary>
        private static readonly Language DefaultLang = new Language { Id = "ABCD", Value = "--" };
        private static readonly User DefaultUser = new User { Id = "ABCD" };
        #endregion
        #region Public Properties
        public Language CurrentLanguage
        {
            // The selection is stored as settings.CurrentLang; an empty Id, or one missing from
            // the loaded list (as before LoadDataAsync has filled it), yields DefaultLang.
            get => !string.IsNullOrEmpty(settings.CurrentLang) ? (languages.FirstOrDefault(x => x.Id == settings.CurrentLang) ?? DefaultLang) : DefaultLang;
            set
            {
                // A null value, the placeholder or an Id not in the loaded list all set the stored
                // Id to an empty string, so a stored Id was always in the list when it was set.
                if (value != null && value.Id != DefaultLang.Id)
                {
                    if (languages.FirstOrDefault(x => x.Id == value.Id) != null)
                        settings.CurrentLang = value.Id;
                    else
                        settings.CurrentLang = string.Empty;
                }
                else
                    settings.CurrentLang = string.Empty;

                // The event is raised on every set, even when the stored value is unchanged.
                RaisePropertyChanged(() => CurrentLanguage);

            }
        }
        public User CurrentUser
        {
            get
            {
                // Same lookup as CurrentLanguage, through settings.UserId; an unknown or unloaded
                // Id falls back to DefaultUser.
                if (!string.IsNullOrEmpty(settings.UserId))
                {
                    var u = userList.FirstOrDefault(x => x.Id == settings.UserId);
                    return u ?? DefaultUser;
                }
                else
                    return DefaultUser;
            }
            set
            {
                // Unlike the language setter, an empty Id is also rejected here.
                if (value != null && !string.IsNullOrEmpty(value.Id) && value.Id != DefaultUser.Id)
                    settings.UserId = userList.Any(x => x.Id == value.Id) ? value.Id : string.Empty;
                else
                    settings.UserId = string.Empty;

                RaisePropertyChanged(() => CurrentUser);
            }
        }
        public List<Language> Languages
        {
            get
            {
                // A new list is built on each read: the placeholder at index 0, then the loaded
                // items, so two loaded languages give three entries.
                var l = new List<Language> { DefaultLang };
                l.AddRange(languages);
                return l;
            }
        }
        public string LogOn
        {
            get => logon;
            set
            {
                logon = value;
                RaisePropertyChanged(() => LogOn);
            }
        }
        public string Password
        {
            get => password;
            set
            {
                password = value;
                RaisePropertyChanged(() => Password);
            }
        }
        public string Society
        {
            get => society;
            set
            {
                society = value;
                RaisePropertyChanged(() => Society);
            }
        }
        public List<User> UserList
        {
            get
            {
                var u = new List<User> { DefaultUser };
                // Users are sorted by their ToString text, while languages keep the order the
                // service returned.
                u.AddRange(userList.OrderBy(x => x.ToString()));
                return u;
            }
        }
        #endregion
        #region Public ReadOnly Properties

        /// <summary>
        /// Three display modes: with federation active, neither style is shown and there is no
        /// password; otherwise authenticateByLogOn picks MX (typed logon) over MM (user picker).
        /// </summary>
        public bool MMStyleVisible => !isAdfsActivated && !authenticateByLogOn;
        public bool MXStyleVisible => !isAdfsActivated && authenticateByLogOn;
        public bool PasswordVisible => !isAdfsActivated;
        /// <summary>
        /// The back-office authentication parameters are fetched again on every read of this
        /// property.
        /// </summary>
        public bool SocietyVisible => MXStyleVisible && backOfficeParametersService.GetAuthenticationParameters().DisplaySociety;
        public string AuthButtonTitle => TranslationsService.GetLabel(Label.Account_Sign_In);
        /// <summary>
        /// forceReconnect wins over settings.UserInitialized when the title is chosen.
        /// </summary>
        public string HeaderTitle => forceReconnect ? TranslationsService.GetLabel(Label.Account_ReAuthentication_Title_Header)
                     : settings.UserInitialized ? TranslationsService.GetLabel(Label.Account_SignIn_Title_Header)
                                                                                : TranslationsService.GetLabel(Label.Account_Auth_Title_Header);
        public string PasswordPlaceholder => TranslationsService.GetLabel(Label.FrontOffice_User_Password);
        public string SocietyPlaceholder => TranslationsService.GetLabel(Label.FrontOffice_User_Society);
        public string SubHeaderTitle => TranslationsService.GetLabel(Label.FrontOffice_User_ChoiceHeader);
        public string UserPlaceholder => TranslationsService.GetLabel(Label.FrontOffice_User_ChoiceHeader);
        #endregion
        #region Public Commands
        /// <summary>
        /// Each command is created on first read and cached in its field, so bindings always get
        /// the same instance.
        /// </summary>
        public IMvxAsyncCommand Connection => connection = connection ?? new MvxAsyncCommand(ExecuteConnection);
        public IMvxAsyncCommand ShowAboutNetworkCommand => showAboutNetworkCommand = showAboutNetworkCommand ?? new MvxAsyncCommand(ShowAboutNetwork);

        public IMvxAsyncCommand ShowBackOfficeChoiceCommand => showBackOfficeChoiceCommand = showBackOfficeChoiceCommand ?? new MvxAsyncCommand(ShowBackOfficeChoice);
        public IMvxAsyncCommand ShowLogsCommand => showLogsCommand = showLogsCommand ?? new MvxAsyncCommand(ExecuteShowLogs);
        #endregion
        #region Protected Methods
        protected async Task LoadDataAsync()
        {
            // This guard is for concurrent calls; both the busy flag and the loading are skipped
            // in typed-logon mode, where users are not loaded.
            if (IsBusy)
                return;

            if (!authenticateByLogOn)
            {
                try
                {
                    IsBusy = true;

                    ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.FrontOffice_ConfigsSync));

                    // The configuration is chosen before syncing, and the user and language syncs
                    // then run at the same time.
                    await BackOfficeConfigService.ChooseConfigAutoAsync();
                    await Task.WhenAll(userService.SyncItemsAsync(),
                                       langService.SyncItemsAsync());

                    ProgressView.HideProgressView();
                }
                catch (GMException gmex)
                {
                    // A failed sync only shows a message and does not stop the method; the next
                    // block still reads whatever items are stored locally.
                    ProgressView.HideProgressView();
                    // A GMException is shown only when its Error asks for it; any other exception
                    // shows the inner message when there is one, else its own.
                    if (gmex.Error != null && gmex.Error.ShowMessage)
                        MessageDialog.SendMessage(gmex.GetDisplaybleMessage());
                }
                catch (Exception ex)
                {
                    ProgressView.HideProgressView();

                    var errMess = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                    MessageDialog.SendMessage(errMess);
                }

                try
                {
                    // Items are read after the sync, so the lists reflect what was stored even
                    // when the sync failed.
                    var userResult = await userService.GetItemsAsync();
                    userList = userResult.ToList();

                    var resultLang = await langService.GetItemsAsync();
                    languages = resultLang.ToList();

                    await RaisePropertyChanged(() => UserList);
                    await RaisePropertyChanged(() => Languages);
                }
                catch (GMException gmex)
                {
                    if (gmex.Error != null && gmex.Error.ShowMessage)
                        MessageDialog.SendMessage(gmex.GetDisplaybleMessage());
                }
                catch (Exception ex)
                {
                    var errMess = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                    MessageDialog.SendMessage(errMess);
                }
                finally
                {
                    // Raised in finally so that the stored user and language are resolved against
                    // the new lists, even after a load error.
                    await RaisePropertyChanged(() => CurrentUser);
                    await RaisePropertyChanged(() => CurrentLanguage);
                }
            }

            // Reached in both modes; in typed-logon mode nothing else has run.
            IsBusy = false;
        }
        #endregion
        #region Execute Methods
        /// <summary>
        /// Federated path: it checks no fields, and success is judged by settings.UserConnected
        /// rather than by a return value; IsBusy is not set here but is cleared in finally.
        /// </summary>
        private async Task ExecuteAdfsConnection(System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.FrontOffice_AuthenticatingUser));
                await BackOfficeConfigService.AuthenticateFederatedUser(cancellationToken);
                // The sync runs before the progress view is hidden, and isDismissProgressDialog is
                // false.
                if (settings.UserConnected) await ExecutePostAuthSync(cancellationToken);
                ProgressView.HideProgressView(true);
                if (settings.UserConnected) await NavigationService.Navigate<HomeViewModel>();
            }
            catch (GMException gmex)
            {
                ProgressView.HideProgressView();
                if (gmex.Error != null && gmex.Error.ShowMessage)
                    MessageDialog.SendMessage(gmex.GetDisplaybleMessage());
            }
            catch (Exception ex)
            {
                ProgressView.HideProgressView();

                var errMess = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                MessageDialog.SendMessage(errMess);
            }
            finally
            {
                IsBusy = false;
                ProgressView.HideProgressView();
            }
        }

        private async Task ExecuteClassicConnection(System.Threading.CancellationToken cancellationToken)
        {
            // IsBusy is set first so that further taps return early in ExecuteConnection while
            // this sign-in runs.
            IsBusy = true;

            string userId = string.Empty;
            // In typed-logon mode the typed logon is used; in picker mode the selected user is
            // used unless it is the placeholder, so with nothing picked userId stays empty and the
            // error below is shown.
            if (authenticateByLogOn)
                userId = logon;
            else if (CurrentUser != null && !string.IsNullOrEmpty(CurrentUser.Id) && CurrentUser.Id != DefaultUser.Id)
                userId = CurrentUser.Id;

            if (string.IsNullOrEmpty(userId))
            {
                MessageDialog.SendMessage(TranslationsService.GetLabel(Label.FrontOffice_NoUserSelectedError));
                IsBusy = false;
                return;
            }
            // Checked after the user; each early return clears IsBusy itself because it happens
            // before the try block.
            if (string.IsNullOrEmpty(password))
            {
                MessageDialog.SendMessage(TranslationsService.GetLabel(Label.Account_Password_Mandatory));
                IsBusy = false;
                return;
            }

            try
            {
                // Data is cleared only when a society is shown, one is entered, and it differs,
                // ignoring case and outer spaces, from the last one used; "abc " against "ABC"
                // counts as equal, and a null last society counts as empty.
                if (backOfficeParametersService.GetAuthenticationParameters().DisplaySociety &&
                    !string.IsNullOrEmpty(society) &&
                    society.ToUpper().Trim() != (settings.LastSocietyLogOn ?? string.Empty).ToUpper().Trim())
                {
                    // Changement de la société => reset data app.
                    await clearService.ClearDataForChangeSocietyAsync();
                }

                // The clearing above happens before the progress view appears and before
                // authentication, so it runs even if the sign-in then fails.
                ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.FrontOffice_AuthenticatingUser));

                // The configuration is chosen again just before authenticating, as in
                // LoadDataAsync.
                await BackOfficeConfigService.ChooseConfigAutoAsync();
                await BackOfficeConfigService.AuthenticateUser(authenticationService.GetContextParameters(userId, password, society), cancellationToken);
                // As in the federated path, the sync and the navigation depend only on
                // settings.UserConnected after the authentication call.
                if (settings.UserConnected) await ExecutePostAuthSync(cancellationToken);

                ProgressView.HideProgressView(true);
                if (settings.UserConnected) await NavigationService.Navigate<HomeViewModel>();

            }
            catch (GMException gmex)
            {
                ProgressView.HideProgressView();
                if (gmex.Error != null && gmex.Error.ShowMessage)
                    MessageDialog.SendMessage(gmex.GetDisplaybleMessage());
            }
            catch (Exception ex)
            {
                ProgressView.HideProgressView();

                var errMess = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                MessageDialog.SendMessage(errMess);
            }
            finally
            {
                IsBusy = false;
                ProgressView.HideProgressView();
            }
        }
        private async Task ExecuteConnection(System.Threading.CancellationToken cancellationToken)
        {
            // Ignored while a load or sign-in holds IsBusy; the branch depends on the flag fixed
            // in Prepare.
            if (IsBusy)
                return;

            if (isAdfsActivated)
                await ExecuteAdfsConnection(cancellationToken);
            else
                await ExecuteClassicConnection(cancellationToken);
        }
        /// <summary>
        /// A sync failure is only logged and not rethrown, so the caller still hides the progress
        /// view and navigates home.
        /// </summary>
        private async Task ExecutePostAuthSync(System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                await globalSyncService.SyncAll(cancellationToken, isSyncWR: true, isSyncWO: true, isDismissProgressDialog: false);
            }
            catch (Exception ex)
            {
                MvxLog.Error(ex.Message, ex);
            }
        }
        /// <summary>
        /// These navigation commands take no parameter and do not check IsBusy.
        /// </summary>
        private async Task ExecuteShowLogs()
        {
            await NavigationService.Navigate<LogsViewModel>();
        }
        private async Task ShowAboutNetwork()
        {
            await NavigationService.Navigate<AboutNetworkViewModel>();
        }
        private async Task ShowBackOfficeChoice()
        {
            await NavigationService.Navigate<BackOfficeViewModel>();
        }
        #endregion
    }
}
