/*
 * Signs in and out against an OpenID Connect provider with IdentityModel.OidcClient, using a
 * browser from the injected factory. It persists the provider settings and a Connected flag
 * alongside the shared federation configuration. Connect first ends any earlier session, then runs
 * the login, and on success marks the info connected and saves it. Disconnect contacts the
 * provider only when the stored flag says a session exists, and then clears and saves that flag
 * whatever the logout outcome. Both hide any visible progress view while the browser is up and
 * restore it at the end.
 */
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Format;
using DMA.Common.Federation;
using IdentityModel.OidcClient;
using Microsoft.Extensions.Logging;
using MvvmCross.Logging;
using System;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.Federation.OidcTokenValidator;

namespace CyveRo.Mobile.Core.Sal.Federation
{
    public class OidcService : FederationService<OidcInfo, FederationLogonResult>
    {
        readonly ILoggerProvider loggerProvider;
        readonly IOidcBrowserFactory oidcBrowserFactory;

        public OidcService(IOidcBrowserFactory oidcBrowserFactory, ILoggerProvider loggerProvider, IDBService dbService, IProgressView progressView, IMvxLogProvider mvxLogProvider) : base(dbService, progressView, mvxLogProvider)
        {
            this.oidcBrowserFactory = oidcBrowserFactory;
            this.loggerProvider = loggerProvider;
        }

        public override string FederationType => "oidc";

        /// <summary>
        /// Unlike the ADFS service, this copies the access token into the request as well as the
        /// identity token.
        /// </summary>
        public override void CompleteAuthMessage(WebApiAuthFederationRequestMessage authRequestMesage, string idToken, string accessToken)
        {
            if (authRequestMesage != null)
            {
                authRequestMesage.Auth = idToken;
                authRequestMesage.AccessToken = accessToken;
            }
        }


        public override async Task<FederationLogonResult> Connect(OidcInfo federationInfo)
        {
            var isShowingProgressView = ProgressView.IsShowingProgressView();
            try
            {
                // Progress views are hidden before any browser can appear, and the finally block
                // below restores them whatever the outcome.
                if (isShowingProgressView) ProgressView.HideAllProgressViews();

                // Passing false stops the inner logout from hiding and restoring the progress view
                // a second time, since this method already does that.
                await Disconnect(false);

                // This flag is saved only after a successful login; after a failed login the
                // stored flag keeps whatever value the logout above left.
                federationInfo.Connected = false;

                var options = new OidcClientOptions
                {
                    Authority = federationInfo.Authority,
                    ClientId = federationInfo.ClientId,
                    Scope = "openid email profile",
                    RedirectUri = "authdimomaintapp://auth",
                    Browser = oidcBrowserFactory.GetBrowser(false),
                    LoadProfile = false,
                    IdentityTokenValidator = new NoEcdsaIdentityTokenValidator()
                };

                options.LoggerFactory.AddProvider(loggerProvider);
                if (federationInfo.DisableEndPointValidation) options.Policy.Discovery.ValidateEndpoints = false;

                // Extra scopes are appended to the fixed ones; for example, Scope "offline_access"
                // gives "openid email profile offline_access".
                if (!string.IsNullOrEmpty(federationInfo.Scope)) options.Scope += $" {federationInfo.Scope}";

                var oidcClient = new OidcClient(options);


                LoginResult oidcLoginResult = await oidcClient.LoginAsync();

                if (oidcLoginResult != null)
                {
                    if (!oidcLoginResult.IsError)
                    {
                        federationInfo.Connected = true;
                        // Saving here writes both the shared configuration and the OIDC settings,
                        // so GetInfo and IsConnectedToFederation report this provider afterwards.
                        // An exception from the save lands in the catch below and yields an
                        // invalid result.
                        await SaveInfo(federationInfo);
                        // LogOn is the identity name of the user returned by the login.
                        return new FederationLogonResult()
                        {
                            IsValid = true,
                            AccessToken = oidcLoginResult.AccessToken,
                            IdToken = oidcLoginResult.IdentityToken,
                            LogOn = oidcLoginResult.User.Identity.Name
                        };
                    }
                    else
                    {
                        return new FederationLogonResult()
                        {
                            ErrorMessage = oidcLoginResult.Error,
                            IsValid = false
                        };
                    }
                }
                else
                {
                    return new FederationLogonResult()
                    {
                        ErrorMessage = "OpenId Connect return null",
                        IsValid = false
                    };
                }
            }
            catch (Exception ex)
            {
                // IsValid is not set here, so it keeps its default of false.
                return new FederationLogonResult()
                {
                    ErrorMessage = ex.Message,
                    ErrorException = ex
                };
            }
            finally
            {
                if (isShowingProgressView) ProgressView.ShowLatestProgressView();
            }
        }

        public override async Task Disconnect()
        {
            // The public overload lets the logout hide and restore progress views itself.
            await Disconnect(true);
        }


        public override async Task<FederationInfo> GetInfo()
        {
            if (await base.GetInfo() is OidcInfo oidcInfo)
            {
                var oidcConf = await DBService.GetItemAsync<Models.OidcConfiguration>(FederationType);
                // Without a stored OIDC row the whole info is treated as absent, even when the
                // shared configuration exists.
                if (oidcConf == null) return null;
                oidcInfo.DisableEndPointValidation = oidcConf.DisableEndPointValidation;
                oidcInfo.Connected = oidcConf.Connected;
                oidcInfo.Scope = oidcConf.Scope;
                return oidcInfo;
            }
            return null;
        }


        public override bool IsConnectedToFederation()
        {
            // Requires both the shared configuration and an OIDC row, matching what GetInfo needs
            // to return info.
            return base.IsConnectedToFederation() && DBService.GetItemsCount<Models.OidcConfiguration>() > 0;
        }

        public override async Task SaveInfo(OidcInfo federationInfo)
        {
            // The shared part is saved first; the OIDC settings follow as a separate item.
            await base.SaveInfo(federationInfo);

            var oidcConfiguration = new Models.OidcConfiguration()
            {
                DisableEndPointValidation = federationInfo.DisableEndPointValidation,
                Connected = federationInfo.Connected,
                Scope = federationInfo.Scope
            };

            await DBService.SaveItemAsync(oidcConfiguration);
        }

        private async Task Disconnect(bool manageProgressView)
        {
            // Nothing is sent to the provider unless stored info exists and its Connected flag is
            // true; otherwise the call returns at once.
            if (await GetInfo() is OidcInfo oidcInfo && oidcInfo.Connected)
            {
                var isShowingProgressView = false;
                // With manageProgressView false this flag stays false, so neither the hide nor the
                // restore below runs.
                if (manageProgressView) isShowingProgressView = ProgressView.IsShowingProgressView();

                if (isShowingProgressView) ProgressView.HideAllProgressViews();

                // These settings mirror Connect's, but they add a post-logout redirect and request
                // the browser with true instead of false; the extra scope and the token validator
                // are not set here.
                var options = new OidcClientOptions
                {
                    Authority = oidcInfo.Authority,
                    ClientId = oidcInfo.ClientId,
                    Scope = "openid email profile",
                    RedirectUri = "authdimomaintapp://auth",
                    PostLogoutRedirectUri = "authdimomaintapp://auth",
                    Browser = oidcBrowserFactory.GetBrowser(true),
                };

                options.LoggerFactory.AddProvider(loggerProvider);
                if (oidcInfo.DisableEndPointValidation) options.Policy.Discovery.ValidateEndpoints = false;

                var oidcClient = new OidcClient(options);
                try
                {
                    LogoutResult result = await oidcClient.LogoutAsync(new LogoutRequest());

                }
                catch (OperationCanceledException)
                {
                    // A cancelled logout is logged at trace level and not rethrown.
                    MvxLog.Trace("Cancelled");
                }
                catch (InvalidOperationException invalidOpExcep)
                {
                    // An invalid-operation failure is logged as an error and swallowed, so the
                    // method still completes normally.
                    MvxLog.Error("I think its No logout endpoint => {0}", invalidOpExcep.Message);
                    MvxLog.ErrorException("during oidc disconnect", invalidOpExcep);
                }
                catch (Exception ex)
                {
                    MvxLog.Trace(ex.Message);
                    // Any other exception propagates, but the finally block runs first.
                    throw;
                }
                finally
                {
                    if (isShowingProgressView) ProgressView.ShowLatestProgressView();
                    // The stored flag is cleared in every outcome, including cancellation and
                    // rethrown errors, so a later Disconnect does not contact the provider again.
                    oidcInfo.Connected = false;
                    await SaveInfo(oidcInfo);
                }
            }
        }

    }
}
