/*
 * Implements the back-office calls for a backend that authenticates either with a login and
 * password or through a federation identity provider, on top of BaseBackOfficeComService. Log-on
 * and configuration requests are posted first. When the caught GMException reports
 * EulaNotValidated, the user sees the RGPD dialog and the request is resent with RgpdValidated
 * set. When it reports PasswordMustChange, the app navigates to EditPasswordViewModel and resends
 * with the new password, which can in turn lead into the RGPD step. A declined dialog or an empty
 * new password ends the flow with a GMException built from the two error properties, and the
 * LogOnPwdResult passed down these helpers is mutated, so a renewed password replaces the original
 * one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using DMA.Common;
using DMA.Common.Enums;
using DMA.Common.Errors;
using DMA.Common.Federation;
using DMA.Common.Format;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.Federation;
using CyveRo.Mobile.Core.ViewModels;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.Sal.WS
{
    public class MXBackOfficeComService : BaseBackOfficeComService, IBackOfficeComService
    {
        /// <summary>
        /// Picks the federation service that matches a FederationInfo's type in
        /// GetConfigWithFederationAsync.
        /// </summary>
        private readonly IFederationServiceFactory federationServiceFactory;
        /// <summary>
        /// Used only to open the password-change screen and await the new password it returns.
        /// </summary>
        private readonly IMvxNavigationService mvxNavigationService;

        public MXBackOfficeComService(
            IBackOfficeReachability backOfficeReachability,
            IBackOfficeWS backOfficeWS,
            IDeviceInfo deviceInfo,
            ILogsService logsService,
            ITypeToUrlService typeToUrlService,
            IMainSettings settings,
            ITranslationsService transService,
            IMessageDialog messDial,
            ILoadAndSaveFile loadAndSaveFile,
            IAppGMPath appGMPath,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            IWOSyncWantedService woSyncWantedService,
            IDBService dBService,
            IMvxLogProvider mvxLogProvider,
            IXamarinEssentialsService xamarinEssentialsService,
            IBackOfficeComparisonService<WorkOrderJob> jobTaskComparisonService,
            IBackOfficeComparisonService<WorkOrderJobTask> jobTaskTaskComparisonService,
            IBackOfficeComparisonService<TaskMobileAbstract> taskComparisonService,
            IFederationServiceFactory federationServiceFactory,
            MvvmCross.Base.IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher,
            IMvxNavigationService mvxNavigationService)
            : base(backOfficeReachability,
                   backOfficeWS,
                   deviceInfo,
                   logsService,
                   typeToUrlService,
                   settings,
                   loadAndSaveFile,
                   appGMPath,
                   cultureAndGlobalizationService,
                   transService,
                   woSyncWantedService,
                   dBService,
                   mvxLogProvider,
                   jobTaskComparisonService,
                   jobTaskTaskComparisonService,
                   taskComparisonService,
                   messDial,
                   xamarinEssentialsService,
                   mvxMainThreadAsyncDispatcher)
        {
            this.federationServiceFactory = federationServiceFactory;
            this.mvxNavigationService = mvxNavigationService;
        }

        /// <summary>
        /// Builds a fresh error object on each read, with a translated message, so a user's refusal
        /// surfaces to callers with the same EulaNotValidated subtype the server reports.
        /// </summary>
        private IGmError EulaNotValidatedError
        {
            get
            {
                return new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.rgpd_subtitle),
                    ErrorType = GmErrorType.Auth,
                    ErrorSubtype = GmErrorSubtype.EulaNotValidated
                };
            }
        }

        /// <summary>
        /// Same pattern for a refused or abandoned password change, with subtype
        /// PasswordMustChange.
        /// </summary>
        private IGmError HasToChangePasswordError
        {
            get
            {
                return new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.password_must_change),
                    ErrorType = GmErrorType.Auth,
                    ErrorSubtype = GmErrorSubtype.PasswordMustChange
                };
            }
        }

        public override async Task<List<Config>> ConnectUserAsync(AuthenticationContext authenticationContext)
        {
            var url = TypeToUrlService.WSAuthentication();

            // Declared before the try so that the RGPD or password retry in the catch can assign
            // the envelope that the final return reads.
            ResponseEnvelope<List<Config>> res = null;
            // Credentials are wrapped in a LogOnPwdResult so the same object can flow into the
            // retry helpers, which may overwrite its password.
            var logPwdRes = new LogOnPwdResult
            {
                LogOn = authenticationContext.UserName,
                Passwd = authenticationContext.Password
            };

            try
            {
                res = await BackOfficeWS.PostAsync<WebApiAuthRequestMessage, ResponseEnvelope<List<Config>>>(url, CreateAuthRequestMessage(logPwdRes));

                if (res.Error != null)
                    await LogAndThrowError(res.Error);
            }
            catch (GMException e)
            {
                // Only the two recoverable subtypes are retried; any other GMException is rethrown
                // with throw; so its original stack is kept.
                if (e.Error.ErrorSubtype == GmErrorSubtype.EulaNotValidated)
                {
                    res = await ConnectUserAsyncHandleRgpd(url, logPwdRes);
                }
                else if (e.Error.ErrorSubtype == GmErrorSubtype.PasswordMustChange)
                {
                    res = await ConnectUserAsyncHandleRenewPassword(url, logPwdRes, e);
                }
                else
                    throw;
            }

            return res.Result;
        }

        public override async Task<byte[]> DownloadFileAsync(DownloadedFileMobileAbstract fToDownload)
        {
            // Unlike the other backend, the download URL is built on UrlRootWS, again by plain
            // string concatenation with DownloadUrl.
            var url = new Uri(TypeToUrlService.UrlRootWS().AbsoluteUri + fToDownload.DownloadUrl);
            var request = new RequestMessage
            {
                Auth = TypeToUrlService.BackOfficeToken(),
                Language = Settings.CurrentLang
            };

            return await BackOfficeWS.GetFileAsync(url, request);
        }

        public override async Task<GetConfigResult> GetConfigAsync(QRCodeUrl url, string codeApi)
        {
            // The QR-code flow asks the user for credentials first; cancelling the dialog yields
            // null and the method returns null without sending any request.
            var logPwdRes = await GetLogOnPwdDialogResult();

            if (logPwdRes == null)
                return null;

            // An empty log-on or password is rejected locally with a light message instead of
            // being sent, and null is returned in both cases.
            if (string.IsNullOrEmpty(logPwdRes.LogOn))
            {
                MessDial.SendLightMessage(TranslationService.GetLabel(Label.checking_log_on_is_mandatory));
                return null;
            }

            if (string.IsNullOrEmpty(logPwdRes.Passwd))
            {
                MessDial.SendLightMessage(TranslationService.GetLabel(Label.checking_password_is_mandatory));
                return null;
            }

            try
            {
                // Unlike ConnectUserAsync, the credentials are posted to the URL read from the QR
                // code, not to the configured authentication URL.
                var resConfig = await BackOfficeWS.PostAsync<WebApiAuthRequestMessage, ResponseEnvelope<List<Config>>>(url.Url, CreateAuthRequestMessage(logPwdRes));

                if (resConfig.Error == null)
                {
                    if (resConfig.Result != null && resConfig.Result.Any())
                    {
                        return new GetConfigResult
                        {
                            Configs = new List<Config>(resConfig.Result),
                            LogOn = logPwdRes.LogOn
                        };
                    }
                }
                else
                    await LogAndThrowError(resConfig.Error);
            }
            catch (GMException e)
            {
                if (e.Error.ErrorSubtype == GmErrorSubtype.EulaNotValidated)
                {
                    // Both handlers return null when their retried call succeeds with an empty
                    // list; control then falls through to the final return null.
                    var res = await GetConfigAsyncHandleRgpd(url.Url, logPwdRes);

                    if (res != null)
                        return res;
                }
                else if (e.Error.ErrorSubtype == GmErrorSubtype.PasswordMustChange)
                {
                    var res = await GetConfigAsyncHandleRenewPassword(url.Url, logPwdRes, e);

                    if (res != null)
                        return res;
                }
                else throw;
            }

            return null;
        }

        public override async Task<GetConfigResult> GetConfigWithFederationAsync(FederationInfo federationInfo, int index)
        {
            // The factory chooses the service from the federation type; that same service both
            // connects and later writes the tokens into the request.
            var federationService = federationServiceFactory.GetFederationService(federationInfo?.FederationType);

            // Connect runs the identity-provider sign-in and yields the id and access tokens, a
            // validity flag and the LogOn returned to the caller.
            FederationLogonResult adfsResult = await federationService.Connect(federationInfo);

            // A null result and an invalid result are reported separately as Federation errors;
            // the invalid case keeps the provider's message and, when present, the stack trace of
            // its exception.
            if (adfsResult == null)
            {
                await LogAndThrowError(new GmSimpleError()
                {
                    ErrorType = GmErrorType.Federation,
                    Message = "Connect to federation failed"
                });
            }

            if (!adfsResult.IsValid)
            {
                await LogAndThrowError(new GmSimpleError
                {
                    ErrorType = GmErrorType.Federation,
                    Message = "Adfs failed: " + adfsResult.ErrorMessage,
                    StackTrace = adfsResult.ErrorException?.StackTrace ?? string.Empty
                });
            }

            try
            {
                // The message starts with empty login and password plus device and locale fields;
                // CompleteAuthMessage then adds the identity-provider tokens before posting.
                var authRequestMessage = CreateAuthFederationRequestMessage();

                federationService.CompleteAuthMessage(authRequestMessage, adfsResult.IdToken, adfsResult.AccessToken);

                // index selects which of the federation URLs is called, so it must lie within the
                // bounds of Urls.
                var resConfig = await BackOfficeWS.PostAsync<WebApiAuthFederationRequestMessage, ResponseEnvelope<List<Config>>>(federationInfo.Urls[index], authRequestMessage);

                if (resConfig.Error == null)
                {
                    if (resConfig.Result != null && resConfig.Result.Any())
                    {
                        return new GetConfigResult
                        {
                            Configs = new List<Config>(resConfig.Result),
                            LogOn = adfsResult.LogOn
                        };
                    }
                }
                else
                    await LogAndThrowError(resConfig.Error);
            }
            catch (GMException e)
            {
                // Only EulaNotValidated is recovered here; PasswordMustChange is rethrown like any
                // other subtype.
                if (e.Error.ErrorSubtype == GmErrorSubtype.EulaNotValidated)
                {
                    var rgpdResult = await GetRgpdDialogResult();

                    if (!rgpdResult)
                        throw new GMException(EulaNotValidatedError);

                    // The retry rebuilds the message with RgpdValidated set and reuses the tokens
                    // from the first Connect, so the identity-provider sign-in is not run again.
                    var authRequestMessage = CreateAuthFederationRequestMessageWithRgpdValidated();

                    federationService.CompleteAuthMessage(authRequestMessage, adfsResult.IdToken, adfsResult.AccessToken);

                    var resConfig = await BackOfficeWS.PostAsync<WebApiAuthFederationRequestMessage, ResponseEnvelope<List<Config>>>(federationInfo.Urls[index], authRequestMessage);

                    if (resConfig.Error == null)
                    {
                        if (resConfig.Result != null && resConfig.Result.Any())
                        {
                            return new GetConfigResult
                            {
                                Configs = new List<Config>(resConfig.Result),
                                LogOn = adfsResult.LogOn
                            };
                        }
                    }
                    else
                        await LogAndThrowError(resConfig.Error);
                }
                else
                    throw;
            }

            return null;
        }

        /// <summary>
        /// Handles PasswordMustChange during ConnectUserAsync: gets a new password from the edit
        /// screen and reposts the log-on with it to the original url.
        /// </summary>
        private async Task<ResponseEnvelope<List<Config>>> ConnectUserAsyncHandleRenewPassword(Uri url, LogOnPwdResult logPwdRes, GMException ex)
        {
            // Derives the renewal URL by replacing the last path segment of url with the last
            // slash-separated part of the error message; for example a URL ending in segment auth
            // and a message ending in /renew gives the same URL ending in renew.
            var path = url.ToString().Replace(url.Segments.Last(), ex.Error.Message.Split('/').Last());
            var wSAuthenticationRenewUri = new Uri(path);

            // The edit screen receives the login, the old password and the renewal URL and returns
            // a string; a null or empty result is treated as a refusal and throws
            // HasToChangePasswordError.
            var newPassword = await mvxNavigationService.Navigate<EditPasswordViewModel, EditPasswordViewModelParameter, string>(
                new EditPasswordViewModelParameter
                {
                    Login = logPwdRes.LogOn,
                    OldPassword = logPwdRes.Passwd,
                    WSAuthenticationRenewUri = wSAuthenticationRenewUri
                });

            if (string.IsNullOrEmpty(newPassword))
            {
                throw new GMException(HasToChangePasswordError);
            }

            // Mutating the shared LogOnPwdResult makes the repost, and the RGPD retry after it,
            // send the new password rather than the expired one.
            logPwdRes.Passwd = newPassword;

            try
            {
                var res = await BackOfficeWS.PostAsync<WebApiAuthRequestMessage, ResponseEnvelope<List<Config>>>(url, CreateAuthRequestMessage(logPwdRes));

                if (res.Error != null)
                    await LogAndThrowError(res.Error);

                return res;
            }
            catch (GMException eEula)
            {
                // A EULA prompt can still follow a successful password change, so that subtype is
                // chained into the RGPD handler while other errors propagate.
                if (eEula.Error.ErrorSubtype == GmErrorSubtype.EulaNotValidated)
                {
                    return await ConnectUserAsyncHandleRgpd(url, logPwdRes);
                }

                throw;
            }
        }

        /// <summary>
        /// Asks for RGPD consent; a refusal throws EulaNotValidatedError, otherwise the same
        /// credentials are reposted with the consent flag set.
        /// </summary>
        private async Task<ResponseEnvelope<List<Config>>> ConnectUserAsyncHandleRgpd(Uri url, LogOnPwdResult logPwdRes)
        {
            var rgpdResult = await GetRgpdDialogResult();

            if (!rgpdResult)
                throw new GMException(EulaNotValidatedError);

            var res = await BackOfficeWS.PostAsync<WebApiAuthRequestMessage, ResponseEnvelope<List<Config>>>(url, CreateAuthRequestMessageWithRgpdValidated(logPwdRes));

            if (res.Error != null)
                await LogAndThrowError(res.Error);

            return res;
        }

        /// <summary>
        /// Same renewal sequence as ConnectUserAsyncHandleRenewPassword, but returns a
        /// GetConfigResult and gives null when the retried post succeeds with an empty list.
        /// </summary>
        private async Task<GetConfigResult> GetConfigAsyncHandleRenewPassword(Uri url, LogOnPwdResult logPwdRes, GMException ex)
        {
            var path = url.ToString().Replace(url.Segments.Last(), ex.Error.Message.Split('/').Last());
            var wSAuthenticationRenewUri = new Uri(path);

            var newPassword = await mvxNavigationService.Navigate<EditPasswordViewModel, EditPasswordViewModelParameter, string>(
                new EditPasswordViewModelParameter
                {
                    Login = logPwdRes.LogOn,
                    OldPassword = logPwdRes.Passwd,
                    WSAuthenticationRenewUri = wSAuthenticationRenewUri
                });

            if (string.IsNullOrEmpty(newPassword))
            {
                throw new GMException(HasToChangePasswordError);
            }

            logPwdRes.Passwd = newPassword;

            try
            {
                var resConfig = await BackOfficeWS.PostAsync<WebApiAuthRequestMessage, ResponseEnvelope<List<Config>>>(url, CreateAuthRequestMessage(logPwdRes));

                if (resConfig.Error == null)
                {
                    if (resConfig.Result != null && resConfig.Result.Any())
                        return new GetConfigResult
                        {
                            Configs = new List<Config>(resConfig.Result),
                            LogOn = logPwdRes.LogOn
                        };
                }
                else
                    await LogAndThrowError(resConfig.Error);
            }
            catch (GMException eEula)
            {
                if (eEula.Error.ErrorSubtype == GmErrorSubtype.EulaNotValidated)
                {
                    var res = await GetConfigAsyncHandleRgpd(url, logPwdRes);

                    if (res != null)
                        return res;
                }
                else
                    throw;
            }

            return null;
        }

        /// <summary>
        /// Consent step for the QR-code flow; returns null when the consented request succeeds with
        /// no configs.
        /// </summary>
        private async Task<GetConfigResult> GetConfigAsyncHandleRgpd(Uri url, LogOnPwdResult logPwdRes)
        {
            var rgpdResult = await GetRgpdDialogResult();

            if (!rgpdResult)
            {
                throw new GMException(EulaNotValidatedError);
            }

            var resConfig = await BackOfficeWS.PostAsync<WebApiAuthRequestMessage, ResponseEnvelope<List<Config>>>(url, CreateAuthRequestMessageWithRgpdValidated(logPwdRes));

            if (resConfig.Error != null)
            {
                await LogAndThrowError(resConfig.Error);
            }

            if (resConfig.Result != null && resConfig.Result.Any())
                return new GetConfigResult
                {
                    Configs = new List<Config>(resConfig.Result),
                    LogOn = logPwdRes.LogOn
                };

            return null;
        }

        /// <summary>
        /// Shows the log-on and password dialog with translated labels; a cancellation surfaces as
        /// TaskCanceledException and is mapped to null, which GetConfigAsync treats as the user
        /// backing out.
        /// </summary>
        private async Task<LogOnPwdResult> GetLogOnPwdDialogResult()
        {
            try
            {
                var value = await MessDial.AskLogOnPwdAsync(
                TranslationService.GetLabel(Label.enter_credentials),
                TranslationService.GetLabel(Label.authentication_required),
                TranslationService.GetLabel(Label.ok),
                TranslationService.GetLabel(Label.cancel),
                TranslationService.GetLabel(Label.change_password));

                return value;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// Login and password stay empty; only device identity, platform, push token and the
        /// current culture name, such as fr-FR, are filled in.
        /// </summary>
        private WebApiAuthFederationRequestMessage CreateAuthFederationRequestMessage()
        {
            return new WebApiAuthFederationRequestMessage
            {
                Login = string.Empty,
                Password = string.Empty,
                DeviceId = DeviceInfo.PhoneId,
                DeviceName = DeviceInfo.DeviceName,
                DeviceType = DeviceInfo.Platform.ToLowerInvariant(),
                PushToken = Settings.PushToken,
                Locale = CultureInfo.CurrentCulture.Name
            };
        }

        /// <summary>
        /// Same message with RgpdValidated set, used only for the retry after the user accepts the
        /// RGPD dialog.
        /// </summary>
        private WebApiAuthFederationRequestMessage CreateAuthFederationRequestMessageWithRgpdValidated()
        {
            var authRequestMessage = CreateAuthFederationRequestMessage();
            authRequestMessage.RgpdValidated = true;

            return authRequestMessage;
        }
    }
}
