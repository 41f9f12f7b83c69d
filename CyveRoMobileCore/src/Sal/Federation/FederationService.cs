/*
 * Base class for the federation sign-in services. It stores and reloads the shared client id,
 * authority and URL list for one federation type through IDBService, and it validates that data.
 * Connecting, disconnecting and filling the auth message are left to subclasses. The non-generic
 * IFederationService methods at the end check the runtime type of the info and forward to the
 * typed overloads, so callers holding only a FederationInfo still reach the subclass logic.
 * Subclasses extend GetInfo, SaveInfo and IsConnectedToFederation by calling these base versions
 * first and then handling their own stored configuration.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Format;
using DMA.Common.Federation;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.Federation
{
    public abstract class FederationService<TFedInfo, TFedLogonResult> : IFederationService<TFedInfo, TFedLogonResult>, IFederationService where TFedInfo : FederationInfo, new() where TFedLogonResult : FederationLogonResult
    {
        public abstract string FederationType { get; }

        public abstract void CompleteAuthMessage(WebApiAuthFederationRequestMessage authRequestMesage, string idToken, string accessToken);

        public abstract Task<TFedLogonResult> Connect(TFedInfo federationInfo);

        public abstract Task Disconnect();

        protected FederationService(IDBService dbService, IProgressView progressView, IMvxLogProvider mvxLogProvider)
        {
            DBService = dbService;
            ProgressView = progressView;
            // The log is named after the runtime subclass, so entries from AdfsService and
            // OidcService can be told apart.
            MvxLog = mvxLogProvider.GetLogFor(GetType().Name);
        }

        protected IDBService DBService { get; private set; }

        protected IMvxLog MvxLog { get; private set; }
        protected IProgressView ProgressView { get; private set; }

        public virtual async Task<FederationInfo> GetInfo()
        {
            // Returns null when no configuration is stored for this type; the subclasses test the
            // result with a type pattern and also return null in that case.
            var federationConfiguration = await DBService.GetFederationConfiguration(FederationType);
            if (federationConfiguration == null) return null;

            var federationInfo = new TFedInfo() { ClientId = federationConfiguration.ClientId, Authority = federationConfiguration.Authority, FederationType = FederationType };
            // Each stored URL string is parsed into a Uri, which throws on a malformed string.
            // With no stored URLs an empty list is set, so Urls is never null on the returned
            // info.
            if (federationConfiguration.Urls != null && federationConfiguration.Urls.Any())
                federationInfo.Urls = federationConfiguration.Urls.Select(x => new Uri(x.Url)).ToList();
            else
                federationInfo.Urls = new List<Uri>();

            return federationInfo;
        }

        public virtual bool IsConnectedToFederation()
        {
            // Counts every stored FederationConfiguration, not only rows of this type; subclasses
            // narrow this by also requiring a row in their own configuration table.
            return DBService.GetItemsCount<FederationConfiguration>() > 0;
        }

        public virtual bool IsValidInfo(TFedInfo federationInfo)
        {
            // The type comparison ignores case, so info typed "OIDC" passes for the "oidc"
            // service. At least one URL is required.
            return federationInfo != null &&
                !string.IsNullOrEmpty(federationInfo.Authority) &&
                !string.IsNullOrEmpty(federationInfo.ClientId) &&
                !string.IsNullOrEmpty(federationInfo.FederationType) &&
                federationInfo.FederationType.ToLowerInvariant() == FederationType.ToLowerInvariant() &&
                federationInfo.Urls != null &&
                federationInfo.Urls.Any();
        }

        public virtual async Task SaveInfo(TFedInfo federationInfo)
        {
            if (federationInfo == null)
                throw new ArgumentNullException(nameof(federationInfo));
            // The type comes from this service rather than from the info, and URLs are stored as
            // absolute URI strings; with no URLs the Urls property is left unset.
            var federationConfiguration = new FederationConfiguration()
            {
                ClientId = federationInfo.ClientId,
                Authority = federationInfo.Authority,
                FederationType = FederationType
            };
            if (federationInfo.Urls != null && federationInfo.Urls.Any())
                federationConfiguration.Urls = federationInfo.Urls.Select(x => new FederationUrlsConfiguration() { Url = x.AbsoluteUri }).ToList();

            await DBService.SaveFederationConfiguration(federationConfiguration);
        }


        #region IFederationService

        public async Task<FederationLogonResult> Connect(FederationInfo federationInfo)
        {
            // A null argument fails the type pattern, so it throws InvalidCastException rather
            // than reaching the typed overload.
            if (federationInfo is TFedInfo castedFederationInfo) return await Connect(castedFederationInfo);

            throw new InvalidCastException(string.Format(CultureInfo.CurrentCulture, "{0} is not a {1}", nameof(federationInfo), typeof(TFedInfo).Name));
        }

        public bool IsValidInfo(FederationInfo federationInfo)
        {
            // Here too a null argument throws instead of returning false, even though the typed
            // overload treats null as invalid.
            if (federationInfo is TFedInfo castedFederationInfo) return IsValidInfo(castedFederationInfo);

            throw new InvalidCastException(string.Format(CultureInfo.CurrentCulture, "{0} is not a {1}", nameof(federationInfo), typeof(TFedInfo).Name));
        }

        public async Task SaveInfo(FederationInfo federationInfo)
        {
            if (federationInfo is TFedInfo castedFederationInfo) await SaveInfo(castedFederationInfo);
            else
                throw new InvalidCastException(string.Format(CultureInfo.CurrentCulture, "{0} is not a {1}", nameof(federationInfo), typeof(TFedInfo).Name));
        }
        #endregion

    }
}
