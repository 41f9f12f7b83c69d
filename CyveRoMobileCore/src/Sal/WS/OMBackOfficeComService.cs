/*
 * Implements the back-office calls that need a society-based log-on: authenticating a user,
 * fetching configurations from a QRCodeUrl, downloading a file and opening the RGPD document. Both
 * log-on paths post a society-aware auth request through the inherited web-service client. When
 * the server answers with the RGPD-acceptance error subtype, they show the base class's RGPD
 * dialog and retry once with an RGPD-validated request. Envelope errors are handed to the
 * inherited LogAndThrowError, and labels come from the inherited translation service. The base
 * class holds every constructor dependency.
 */
using System;

namespace CyveRo.Mobile.Core.Sal.WS
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using DMA.Common;
    using DMA.Common.Enums;
    using DMA.Common.Errors;
    using DMA.Common.Format;
    using DMA.Common.Models;
    using CyveRo.Mobile.Core.Exceptions;
    using CyveRo.Mobile.Core.Helpers;
    using CyveRo.Mobile.Core.Interfaces;
    using CyveRo.Mobile.Core.Models;
    using CyveRo.Mobile.Core.Sal;
    using MvvmCross.Base;
    using MvvmCross.Logging;
    using MvvmCross.Plugin.Messenger;
    using Newtonsoft.Json;

    /// <summary>
    /// BackOffice communication service
    /// </summary>
    public class OMBackOfficeComService : BaseBackOfficeComService, IBackOfficeComService
    {
        /// <summary>
        /// All dependencies are forwarded unchanged to the base class. The base call lists them in
        /// a different order from this constructor's parameters, so a new parameter must be placed
        /// by name in the base call.
        /// </summary>
        public OMBackOfficeComService(IBackOfficeReachability backOfficeReachability,
               IBackOfficeWS backOfficeWS,
               IDeviceInfo deviceInfo,
               ILogsService logsService,
               ITypeToUrlService typeToUrlService,
               IMainSettings settings,
               ITranslationsService transService,
               IMessageDialog messDial,
               Interfaces.ILoadAndSaveFile loadAndSaveFile,
               IAppGMPath appGMPath,
               ICultureAndGlobalizationService cultureAndGlobalizationService,
               IWOSyncWantedService woSyncWantedService,
               IDBService dBService,
               IMvxLogProvider mvxLogProvider,
               IBackOfficeComparisonService<WorkOrderJob> jobTaskComparisonService,
               IBackOfficeComparisonService<WorkOrderJobTask> jobTaskTaskComparisonService,
               IBackOfficeComparisonService<TaskMobileAbstract> taskComparisonService,
               IXamarinEssentialsService xamarinEssentialsService,
               IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher)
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
        { }

        public override async Task<List<Config>> ConnectUserAsync(AuthenticationContext authenticationContext)
        {
            var url = TypeToUrlService.WSAuthentication();

            ResponseEnvelope<List<Config>> res = null;

            // The cast assumes the context is a UserNamePwdSocietyAuthenticationContext, and any
            // other context type makes it throw InvalidCastException before a request is sent.
            var logPwdRes = new Interfaces.LogOnPwdSocietyResult
            {
                LogOn = authenticationContext.UserName,
                Passwd = authenticationContext.Password,
                Society = ((UserNamePwdSocietyAuthenticationContext)authenticationContext).Society
            };

            try
            {
                // The first attempt is tagged with the product name from the URL service. An error
                // carried in the envelope is handed to LogAndThrowError rather than returned.
                res = await BackOfficeWS.PostAsync<WebApiAuthRequestMessageSociety, ResponseEnvelope<List<Config>>>(url, CreateAuthRequestMessage(logPwdRes), TypeToUrlService.ProductName());
                if (res.Error != null)
                {
                    await LogAndThrowError(res.Error);
                }
            }
            catch (GMException e)
            {
                // Only the RGPD-acceptance subtype is handled, and every other GMException is
                // rethrown with its original stack. The retry runs inside the catch block, so an
                // error from it is not caught here again and there is no second retry.
                if (e.Error.ErrorSubtype == GmErrorSubtype.PleasePutOkOnRgpdMessage)
                {
                    var rgpdResult = await GetRgpdDialogResult();
                    if (!rgpdResult)
                    {
                        // The user has refused the RGPD treatment, so we cancel the logging operation
                        throw new GMException(new GmSimpleError
                        {
                            Message = TranslationService.GetLabel(Label.LogInCanceled),
                            ErrorType = GmErrorType.Business
                        });
                    }

                    // Second attempt with RGPD ok
                    res = await BackOfficeWS.PostAsync<WebApiAuthRequestMessage, ResponseEnvelope<List<Config>>>(url, CreateAuthRequestMessageWithRgpdValidated(logPwdRes), Product.Screen);
                    // The retry posts the RGPD-validated message as a plain
                    // WebApiAuthRequestMessage under Product.Screen.
                    if (res.Error != null)
                    {
                        await LogAndThrowError(res.Error);
                    }
                }
                else
                {
                    throw;
                }
            }
            // This is reached after a successful first attempt or a successful retry, and the
            // configuration list is returned as the server sent it, with no check for null or
            // empty.
            return res.Result;
        }

        public override async Task<byte[]> DownloadFileAsync(DownloadedFileMobileAbstract fToDownload)
        {
            // The URL joins the root's absolute URI and the file's relative download path as plain
            // strings, so the separator between them must come from one of the two values.
            var url = new Uri(TypeToUrlService.UrlRootWS().AbsoluteUri + fToDownload.DownloadUrl);
            var request = new RequestMessage
            {
                Auth = TypeToUrlService.BackOfficeToken(),
                Language = this.Settings.CurrentLang
            };

            return await BackOfficeWS.GetFileAsync(url, request);
        }

        public override async Task<GetConfigResult> GetConfigAsync(DMA.Common.QRCodeUrl url, string codeApi)
        {
            // The log-on dialog reports through callbacks, so a TaskCompletionSource turns it into
            // an awaitable task: OK sets the result and Cancel marks the task canceled.
            var tcs = new TaskCompletionSource<LogOnPwdSocietyResult>();
            MessDial.AskLogOnPwdSociety(
                TranslationService.GetLabel(Label.EnterLogOn),
                TranslationService.GetLabel(Label.EnterPassword),
                TranslationService.GetLabel(Label.FrontOffice_User_Society),
                TranslationService.GetLabel(Label.Ok),
                TranslationService.GetLabel(Label.Cancel),
                TranslationService.GetLabel(Label.ConnectionLogOnPasswordTitle),
                ( res => tcs.TrySetResult(res)),
                (() => tcs.TrySetCanceled()));

            LogOnPwdSocietyResult logPwdRes;
            try
            {
                // Awaiting a canceled task throws TaskCanceledException, which is how a Cancel
                // press becomes a null return.
                logPwdRes = await tcs.Task;
            }
            catch (TaskCanceledException)
            {
                return null;
            }

            // Log-on and society are both required, and each missing one gets its own message. The
            // password is not checked here.
            if (string.IsNullOrEmpty(logPwdRes.LogOn))
            {
                MessDial.SendLightMessage(TranslationService.GetLabel(Label.ConnectionNoLogOnEntered));
                return null;
            }

            if (string.IsNullOrEmpty(logPwdRes.Society))
            {
                MessDial.SendLightMessage(TranslationService.GetLabel(Label.ConnectionErrorNoSociety));
                return null;
            }

            ResponseEnvelope<List<Config>> result;

            try
            {
                // Unlike ConnectUserAsync, this posts to the URL held by the QRCodeUrl and tags
                // the request as TeamPlusMobile.
                result = await BackOfficeWS.PostAsync<WebApiAuthRequestMessageSociety, ResponseEnvelope<List<Config>>>(url.Url, CreateAuthRequestMessage(logPwdRes), Product.TeamPlusMobile);

                if (result.Error == null)
                {
                    // A null or empty list with no error is not treated as a failure: it skips the
                    // return and ends in the final null.
                    if (result.Result != null && result.Result.Any())
                    {
                        // Configs is a new list built from the response, so later changes to it do
                        // not touch the envelope's list.
                        return new GetConfigResult
                        {
                            Configs = new List<Config>(result.Result),
                            LogOn = logPwdRes.LogOn
                        };
                    }
                }
                else
                {
                    await LogAndThrowError(result.Error);
                }
            }
            catch (GMException e)
            {
                // RGPD is handled as in ConnectUserAsync: refusal raises a business GMException,
                // acceptance retries once under Product.Screen, and any other GMException is
                // rethrown.
                if (e.Error.ErrorSubtype == GmErrorSubtype.PleasePutOkOnRgpdMessage)
                {
                    var rgpdResult = await GetRgpdDialogResult();
                    if (!rgpdResult)
                    {
                        // The user has refused the RGPD treatment, so we cancel the logging operation
                        throw new GMException(new GmSimpleError
                        {
                            Message = TranslationService.GetLabel(Label.LogInCanceled),
                            ErrorType = GmErrorType.Business
                        });
                    }

                    // Second attempt with RGPD ok
                    result = await BackOfficeWS.PostAsync<WebApiAuthRequestMessage, ResponseEnvelope<List<Config>>>(url.Url, CreateAuthRequestMessageWithRgpdValidated(logPwdRes), Product.Screen);
                    if (result.Error != null)
                    {
                        await LogAndThrowError(result.Error);
                    }

                    if (result.Result != null && result.Result.Any())
                    {
                        return new GetConfigResult
                        {
                            Configs = new List<Config>(result.Result),
                            LogOn = logPwdRes.LogOn
                        };
                    }
                }
                else
                {
                    throw;
                }
            }
            return null;
        }

        protected override void ViewRgpd()
        {
            // Opening the browser is dispatched to the main thread and not awaited, so ViewRgpd
            // returns before the document is shown.
            MainThreadDispatcher.ExecuteOnMainThreadAsync(async () =>
            {
                await XamarinEssentialsService.OpenBrowserAsync("https://terms.example/Shared/CGU_OM_EN.pdf");
            });
        }
    }
}
