using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Format;
using DMA.Common.Federation;
using Microsoft.Identity.Client;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.Federation
{
    public class AdfsService : FederationService<AdfsInfo, FederationLogonResult>
    {
        private readonly IAdfsPlatformParametersService adfsPlatformParametersService;

        private const string returnUri = "adfsdimomaintapp://auth";
        public AdfsService(IAdfsPlatformParametersService adfsPlatformParametersService, IDBService dbService, IProgressView progressView, IMvxLogProvider mvxLogProvider) : base(dbService, progressView, mvxLogProvider)
        {
            this.adfsPlatformParametersService = adfsPlatformParametersService;
        }

        public override string FederationType => "adfs";


        public override void CompleteAuthMessage(WebApiAuthFederationRequestMessage authRequestMesage, string idToken, string accessToken)
        {
            if (authRequestMesage != null)
            {
                authRequestMesage.Auth = idToken;
            }
        }


        public override async Task<FederationLogonResult> Connect(AdfsInfo adfsInfo)
        {
            var isShowingProgressView = ProgressView.IsShowingProgressView();
            try
            {

                var publicClientApplication = CreatePublicClientApplication(adfsInfo);

                await Disconnect();

                if (isShowingProgressView) ProgressView.HideAllProgressViews();

                var authResult = await publicClientApplication.AcquireTokenInteractive(new string[] { adfsInfo.ResourceAppId }).ExecuteAsync();

                return new FederationLogonResult()
                {
                    IsValid = true,
                    AccessToken = authResult.AccessToken,
                    IdToken = authResult.IdToken,
                    LogOn = authResult.UniqueId
                };
            }
            catch (Exception ee)
            {
                return new FederationLogonResult()
                {
                    IsValid = false,
                    ErrorMessage = ee.Message,
                    ErrorException = ee
                };
            }
            finally
            {
                if (isShowingProgressView) ProgressView.ShowLatestProgressView();
            }

        }

        public override async Task Disconnect()
        {

            if (await GetInfo() is AdfsInfo adfsInfo)
            {
                var publicClientApplication = CreatePublicClientApplication(adfsInfo);

                IEnumerable<IAccount> accounts = await publicClientApplication.GetAccountsAsync();

                foreach (IAccount account in accounts)
                    await publicClientApplication.RemoveAsync(account);


            }


        }

        public override async Task<FederationInfo> GetInfo()
        {
            if (await base.GetInfo() is AdfsInfo adfsInfo)
            {
                var adfsConf = await DBService.GetItemAsync<Models.AdfsConfiguration>(FederationType);
                if (adfsConf == null) return null;
                adfsInfo.ResourceAppId = adfsConf.ResourceAppId;
                return adfsInfo;
            }
            return null;
        }

        public override bool IsConnectedToFederation()
        {
            return base.IsConnectedToFederation() && DBService.GetItemsCount<Models.AdfsConfiguration>() > 0;
        }

        public override bool IsValidInfo(AdfsInfo federationInfo)
        {
            return base.IsValidInfo(federationInfo) && !string.IsNullOrEmpty(federationInfo.ResourceAppId);
        }

        public override async Task SaveInfo(AdfsInfo federationInfo)
        {
            await base.SaveInfo(federationInfo);
            var adfsConfiguration = new Models.AdfsConfiguration()
            {
                ResourceAppId = federationInfo.ResourceAppId
            };

            await DBService.SaveItemAsync(adfsConfiguration);

        }

        IPublicClientApplication CreatePublicClientApplication(AdfsInfo adfsInfo)
        {
            var b = PublicClientApplicationBuilder.Create(adfsInfo.ClientId)
                            .WithRedirectUri(returnUri)
                            .WithAdfsAuthority(adfsInfo.Authority, true)
                            .WithParentActivityOrWindow(adfsPlatformParametersService.GetParentActivityOrWindow);

            b = b.WithLogging(LogAdfs, LogLevel.Warning, true, true);

            return b.Build();
        }

        private void LogAdfs(LogLevel level, string message, bool containsPii)
        {
#if !DEBUG
            if (level == LogLevel.Verbose) return;
#endif
            MvxLog.Log(AdfsLogLevelToMvxLogLevel(level), () => message);
        }

        private MvxLogLevel AdfsLogLevelToMvxLogLevel(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Info:
                    return MvxLogLevel.Info;
                case LogLevel.Warning:
                    return MvxLogLevel.Warn;
                case LogLevel.Error:
                    return MvxLogLevel.Error;
                default:
                    return MvxLogLevel.Debug;
            }
        }
    }
}
