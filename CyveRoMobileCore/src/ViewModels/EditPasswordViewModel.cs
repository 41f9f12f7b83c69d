/*
 * Runs the change-password screen. It is opened with a login, the previous password and a renew
 * endpoint, and it closes with the new password as its string result. Each field setter raises
 * change notifications for the three Required flags and re-evaluates whether ValidateCommand can
 * run. That command is enabled only when every flag is false and the strength check passes.
 * Strength results come from PasswordCheckHelper through IsPasswordValidProxy, which caches the
 * last login and password pair because the colour, label and can-execute checks ask for it
 * repeatedly. Validation posts to the renew endpoint and, depending on the error returned, clears
 * the fields the user has to re-enter.
 */
#region

using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Commands;
using MvvmCross.Logging;
using System.Drawing;
using DMA.Common.Errors;
using DMA.Common.Format;
using MvvmCross.Navigation;
using System;
using System.Threading.Tasks;
using DMA.Common.Enums;
using MvvmCross.ViewModels;
using CyveRo.Mobile.Core.UIHelper;
using CyveRo.Mobile.Core.Helpers;

#endregion

namespace CyveRo.Mobile.Core.ViewModels
{
    public class EditPasswordViewModel : LifeViewModel, IMvxViewModel<EditPasswordViewModelParameter, string>, IMvxViewModelResult<bool>
    {
        private readonly IBackOfficeWS backOfficeWS;
        /// <summary>
        /// Password handed in through Prepare. Cleared after the server reports a wrong password,
        /// so the current-password check stops comparing against it.
        /// </summary>
        private string oldPassword;
        /// <summary>
        /// Renew endpoint that ExecuteValidate posts to; it is set only in Prepare.
        /// </summary>
        private Uri uri;

        #region readonly

        private string confirmNewPasswordValue = string.Empty;
        private string currentPasswordValue = string.Empty;
        /// <summary>
        /// One cache instance per screen, shared by the colour, strength and can-execute checks.
        /// </summary>
        private IsPasswordValidProxy isPasswordValidProxy = new IsPasswordValidProxy();
        private string newPasswordValue = string.Empty;


        #endregion

        public EditPasswordViewModel(ICheckAuthService checkAuthService,
                                     IBackOfficeConfigService backOfficeConfigService,
                                     ICultureAndGlobalizationService cultureAndGlobalizationService,
                                     IProgressView progressView,
                                     IMessageDialog messDial,
                                     IMvxLogProvider mvxLogProvider,
                                     IMvxNavigationService navigationService,
                                     INewControlService newControlService,
                                     ITranslationsService transService,
                                     IBackOfficeWS backOfficeWS)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, mvxLogProvider, cultureAndGlobalizationService, newControlService)
        {
            this.backOfficeWS = backOfficeWS;
        }

        public void Prepare(EditPasswordViewModelParameter param)
        {
            Login = param.Login;
            oldPassword = param.OldPassword;
            uri = param.WSAuthenticationRenewUri;
            // Hides any progress view left open by the screen that navigated here.
            ProgressView.HideAllProgressViews();
        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// When the view is finishing while a caller still waits on CloseCompletionSource, the
        /// source is cancelled so that the wait ends instead of hanging.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing)
        {
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }

        #region Properties

        /// <summary>
        /// True while the confirmation is empty or differs from the new password, compared exactly
        /// with string.Equals.
        /// </summary>
        public bool ConfirmNewPasswordValueRequired
        {
            get => string.IsNullOrEmpty(ConfirmNewPasswordValue) || !string.Equals(ConfirmNewPasswordValue, NewPasswordValue);
        }

        /// <summary>
        /// True when the current password is empty or equals the new password. It is also true when
        /// a previous password is known and the entry differs from it. Example: old "a1", current
        /// "a1", new "b2" gives false, so the field is satisfied.
        /// </summary>
        public bool CurrentPasswordValueRequired
        {
            get => !(!string.IsNullOrEmpty(CurrentPasswordValue) && !string.Equals(CurrentPasswordValue, NewPasswordValue)) ||
                   !string.IsNullOrEmpty(oldPassword) && !CurrentPasswordValue.Equals(oldPassword);
        }

        /// <summary>
        /// True when the new password is empty, equals the login, or has a strength score below 2.
        /// Example: with login "bob" and new password "bob", the field is flagged.
        /// </summary>
        public bool NewPasswordValueRequired
        {
            get => !(!string.IsNullOrEmpty(NewPasswordValue) && !NewPasswordValue.Equals(Login)) || NewPasswordForce < 2;
        }


        public string ConfirmNewPasswordValue
        {
            get => confirmNewPasswordValue;
            set
            {
                confirmNewPasswordValue = value;
                RaisePropertyChanged(() => ConfirmNewPasswordValue);
                // Every input setter ends here, so the Required flags and the command's enabled
                // state follow each keystroke.
                RaiseAllRequired();
            }
        }

        public string CurrentPasswordValue
        {
            get => currentPasswordValue;
            set
            {
                currentPasswordValue = value;
                RaisePropertyChanged(() => CurrentPasswordValue);
                RaiseAllRequired();
            }
        }

        #endregion

        #region Constants

        public string ConfirmNewPassword
        {
            get => TranslationsService.GetLabel(Label.RepeatNewPassword);
        }

        public string CurrentPassword
        {
            get => TranslationsService.GetLabel(Label.CurrentPassword);
        }

        public string HeaderTitle
        {
            get => TranslationsService.GetLabel(Label.UpdatePassword);
        }

        public string NewPassword
        {
            get => TranslationsService.GetLabel(Label.NewPassword);
        }

        public string ValidateLabel
        {
            get => TranslationsService.GetLabel(Label.ValidateModification);
        }

        /// <summary>
        /// Maps the strength score to a colour. Transparent means an empty new password, red means
        /// a rejected one, and orange or green means one that passes the validity check.
        /// </summary>
        public System.Drawing.Color ForceBackgroundColor
        {
            get
            {
                if (string.IsNullOrEmpty(NewPasswordValue))
                    return Color.Transparent;
                switch (NewPasswordForce)
                {
                    case (int)PasswordForceStrength.DontUseLogin: return ColorHelper.RedMX;

                    case (int)PasswordForceStrength.NotEnougthStrength: return ColorHelper.RedMX;

                    case (int)PasswordForceStrength.LessSixCharactersWithSpecialAndNumber:
                        // In this score band, a valid password shows orange rather than green;
                        // PasswordForce still reports orange as strong.
                        return isPasswordValidProxy.IsPasswordValid(Login, newPasswordValue).Item1 ? ColorHelper.OrangeMX : ColorHelper.RedMX;

                    case (int)PasswordForceStrength.LessSixCharactersWith:
                        return isPasswordValidProxy.IsPasswordValid(Login, newPasswordValue).Item1 ? ColorHelper.GreenMX : ColorHelper.RedMX;

                    default:
                        return isPasswordValidProxy.IsPasswordValid(Login, newPasswordValue).Item1 ? ColorHelper.GreenMX : ColorHelper.RedMX;
                }
            }
        }

        public string Login { get; private set; }

        public string NewPasswordValue
        {
            get => newPasswordValue;
            set
            {
                newPasswordValue = value;
                RaisePropertyChanged(() => NewPasswordValue);
                RaisePropertyChanged(() => ForceBackgroundColor);
                RaisePropertyChanged(() => PasswordForce);
                RaiseAllRequired();
            }
        }

        /// <summary>
        /// Derived from the colour, so it is strong only for orange or green. An empty password
        /// shows as weak because its colour is transparent.
        /// </summary>
        public string PasswordForce
        {
            get
            {
                if (ForceBackgroundColor.Equals(ColorHelper.OrangeMX) ||
                    ForceBackgroundColor.Equals(ColorHelper.GreenMX))
                    return TranslationsService.GetLabel(Label.PasswordStrong);
                return TranslationsService.GetLabel(Label.PasswordWeak);
            }
        }

        #endregion

        #region Command

        private IMvxAsyncCommand validateCommand;

        public IMvxAsyncCommand ValidateCommand
        {
            get
            {
                // The can-execute predicate is re-evaluated whenever RaiseAllRequired calls
                // RaiseCanExecuteChanged.
                validateCommand = validateCommand ?? new MvxAsyncCommand(ExecuteValidate, () => IsCanExecute);
                return validateCommand;
            }
        }

        #endregion

        #region Func

        /// <summary>
        /// Requires all three Required flags to be false and the helper's validity flag to be true.
        /// </summary>
        private bool IsCanExecute
        {
            get => !CurrentPasswordValueRequired && !NewPasswordValueRequired && !ConfirmNewPasswordValueRequired && isPasswordValidProxy.IsPasswordValid(Login, NewPasswordValue).Item1;
        }

        /// <summary>
        /// Second item of the cached check, used as the strength score by the Required flag and the
        /// colour mapping.
        /// </summary>
        private int NewPasswordForce
        {
            get => isPasswordValidProxy.IsPasswordValid(Login, newPasswordValue).Item2;
        }

        #endregion

        #region Command Execution

        /// <summary>
        /// Posts the renew request and reports the outcome. On success the screen closes with the
        /// new password; on failure the dialog and field resets depend on the error returned.
        /// </summary>
        private async Task ExecuteValidate()
        {
            var isRenewOk = false;
            IGmError error = null;
            try
            {
                ProgressView.ShowProgressView(HeaderTitle);
                // The envelope's Result says whether the renewal succeeded, and Error carries the
                // server's reason when it did not.
                var resConfig = await backOfficeWS.PostAsync<WebApiAuthRequestMessage, ResponseEnvelope<bool>>(uri, new WebApiRenewPasswordRequestMessage { Login = Login, OldPassword = CurrentPasswordValue, NewPassword = newPasswordValue });
                isRenewOk = resConfig.Result;
                error = resConfig.Error;
                ProgressView.HideAllProgressViews();
            }
            catch (Exception ex)
            {
                // A transport or other exception shows its message and returns early, so the
                // result handling below never runs with stale values.
                ProgressView.HideAllProgressViews();
                MessageDialog.SendMessage(ex.Message, HeaderTitle);
                return;
            }

            if (isRenewOk)
            {
                MessageDialog.SendLightMessage(TranslationsService.GetLabel(Label.PasswordSuccessfullyModified));

                ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.ConfigurationNoDot));
                // Closes with the new password as the string result for the caller. The
                // configuration progress view opened just above is left for the next screen to
                // handle.
                await NavigationService.Close<string>(this, NewPasswordValue);
            }
            else
            {
                if (error == null)
                {
                    MessageDialog.SendMessage(TranslationsService.GetLabel(Label.ErrorOccur), HeaderTitle);
                }
                else
                {
                    if (error.ErrorType.Equals(GmErrorType.Authentication) && error.ErrorSubtype.Equals(GmErrorSubtype.WrongPassword))
                    {
                        oldPassword = string.Empty;
                        // Setting the property, not the field, raises notifications, so the
                        // field's Required flag and the command state update at once.
                        CurrentPasswordValue = string.Empty;
                    }
                    else if (error.ErrorType.Equals(GmErrorType.Authentication) && error.ErrorSubtype.Equals(GmErrorSubtype.PasswordNotStrongEnough))
                    {
                        // A too-weak password clears both new-password fields, so strength and
                        // matching are checked again from scratch.
                        NewPasswordValue = string.Empty;
                        ConfirmNewPasswordValue = string.Empty;
                    }
                    MessageDialog.SendMessage(error.Message, HeaderTitle);
                }
            }
        }

        #endregion

        private void RaiseAllRequired()
        {
            RaisePropertyChanged(() => ConfirmNewPasswordValueRequired);
            RaisePropertyChanged(() => CurrentPasswordValueRequired);
            RaisePropertyChanged(() => NewPasswordValueRequired);
            // Null-conditional because the command may not have been created yet when a setter
            // runs.
            validateCommand?.RaiseCanExecuteChanged();
        }
        
    }

    /// <summary>
    /// Single-entry memo of PasswordCheckHelper.IsPasswordValid, keyed by the last login and
    /// password pair.
    /// </summary>
    internal class IsPasswordValidProxy
    {
        public string LastLogin { get; set; }
        public string LastPassword { get; set; }
        public Tuple<bool, int> LastResult { get; set; }
        public Tuple<bool, int> IsPasswordValid(string login, string password)
        {
            // A repeat call with the same login and password returns the stored tuple without
            // calling the helper again.
            if (LastResult != null && login.Equals(LastLogin) && password.Equals(LastPassword))
            {
                return LastResult;
            }
            LastLogin = login;
            LastPassword = password;
            // If the helper throws, the exception is swallowed and the method returns whatever
            // LastResult held before, which is null on the first call.
            try
            {
                LastResult = PasswordCheckHelper.IsPasswordValid(LastLogin, LastPassword);
            }
            catch (Exception)
            {
            }
            return LastResult;
        }
    }
}
