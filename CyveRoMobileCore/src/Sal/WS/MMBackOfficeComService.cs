/*
 * Implements the back-office calls for one backend flavour on top of BaseBackOfficeComService:
 * user log-on, file download and fetching the configuration from a QR-code URL. Each method builds
 * a request from TypeToUrlService, DeviceInfo and Settings and sends it through BackOfficeWS. Any
 * envelope error goes to LogAndThrowError, inherited from the base class. No state is kept beyond
 * the injected services, which the constructor passes straight to the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using DMA.Common;
using DMA.Common.Format;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.Sal.WS
{
    public class MMBackOfficeComService : BaseBackOfficeComService, IBackOfficeComService
    {
        /// <summary>
        /// Takes no services of its own; every dependency is forwarded to the base, which exposes
        /// them through the properties used below.
        /// </summary>
        public MMBackOfficeComService(
            IBackOfficeReachability backOfficeReachability,
            IBackOfficeWS backOfficeWS,
            ILogsService logsService,
            ITypeToUrlService typeToUrlService,
            IDeviceInfo deviceInfo,
            IMainSettings settings,
            ILoadAndSaveFile loadAndSaveFile,
            IAppGMPath appGMPath,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            ITranslationsService translationService,
            IWOSyncWantedService woSyncWantedService,
            IDBService dBService,
            IMvxLogProvider mvxLogProvider,
            IBackOfficeComparisonService<WorkOrderJob> jobTaskComparisonService,
            IBackOfficeComparisonService<WorkOrderJobTask> jobTaskTaskComparisonService,
            IBackOfficeComparisonService<TaskMobileAbstract> taskComparisonService,
            IMessageDialog messDial,
            IXamarinEssentialsService xamarinEssentialsService,
            MvvmCross.Base.IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher)
            : base(backOfficeReachability,
                   backOfficeWS,
                   deviceInfo,
                   logsService,
                   typeToUrlService,
                   settings,
                   loadAndSaveFile,
                   appGMPath,
                   cultureAndGlobalizationService,
                   translationService,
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
        }

        public override async Task<List<Config>> ConnectUserAsync(AuthenticationContext authenticationContext)
        {
            var url = TypeToUrlService.WSAuthentication();

            // The request carries the back-office token beside the user's credentials; the
            // platform name is lower-cased and a null app name is sent as an empty string.
            var request = new AMAuthRequestMessage
            {
                Auth = TypeToUrlService.BackOfficeToken(),
                UserId = authenticationContext.UserName,
                Passwd = authenticationContext.Password,
                DeviceType = DeviceInfo.Platform.ToLowerInvariant(),
                PushToken = Settings.PushToken,
                AppId = DeviceInfo.AppName ?? string.Empty
            };

            // The product name goes to the post as an extra argument; a response whose Error is
            // set is handed to LogAndThrowError before Result is read.
            var res = await BackOfficeWS.PostAsync<AMAuthRequestMessage, ResponseEnvelope<List<Config>>>(url, request, TypeToUrlService.ProductName());

            if (res.Error != null)
                await LogAndThrowError(res.Error);

            return res.Result;
        }

        public override async Task<byte[]> DownloadFileAsync(DownloadedFileMobileAbstract fToDownload)
        {
            // The root and the relative DownloadUrl are joined by plain string concatenation, so
            // DownloadUrl must read correctly when appended directly to the root's absolute text.
            var url = new Uri(TypeToUrlService.UrlRoot().AbsoluteUri + fToDownload.DownloadUrl);
            var request = new RequestMessage
            {
                Auth = TypeToUrlService.BackOfficeToken(),
                Language = Settings.CurrentLang
            };

            return await BackOfficeWS.GetFileAsync(url, request);
        }

        public override async Task<GetConfigResult> GetConfigAsync(QRCodeUrl url, string codeApi)
        {
            // Auth here is not the back-office token but three comma-joined parts: phone id, the
            // API code and the device name, for example id1,code,name.
            var request = new RequestMessage()
            {
                Auth = DeviceInfo.PhoneId + "," + codeApi + "," + DeviceInfo.DeviceName,
                Language = Settings.CurrentLang
            };

            var resConfig = await BackOfficeWS.GetAsync<ResponseEnvelope<List<Config>>>(url.Url, request);

            // With no error but a null or empty result list the method falls through to return
            // null, so callers must treat null as no configuration found.
            if (resConfig.Error == null)
            {
                if (resConfig.Result != null && resConfig.Result.Any())
                {
                    // LogOn stays empty because this flow takes no user credentials.
                    return new GetConfigResult
                    {
                        Configs = new List<Config>(resConfig.Result),
                        LogOn = string.Empty
                    };
                }
            }
            else
                await LogAndThrowError(resConfig.Error);

            return null;
        }
    }
}
