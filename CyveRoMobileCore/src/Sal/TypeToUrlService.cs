/*
 * Builds the web service URIs the app calls, from the active or a given Config: most endpoints
 * take Config.UrlRootWS and append a per-endpoint suffix, which is often a composite format string
 * filled with paging values, a language id and ISO dates. The dates come from the last-sync values
 * in IMainSettings, the caller's cut-off date and the work-order advanced filter bounds. Each
 * endpoint has an overload without a Config that passes CurrentConfig, and a Config overload that
 * usually falls back to CurrentConfig on null. GetFullUrl<T> picks an endpoint by reflection. It
 * first tries a declared method named after T's web service name, then a Config property with that
 * name plus "Suffix".
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MvvmCross.Logging;

using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Enums;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Service that generates web service URI's with parameters 
    /// based on the given <see cref="Config"/> node of the <see cref="ICurrentConfigService"/>
    /// and resource implementation on the current type of the service
    /// </summary>
    public class TypeToUrlService : ITypeToUrlService
    {
        #region Vars
        /// <summary>
        /// Used only through ToIsoFormat, to turn dates into the strings placed in the query slots.
        /// </summary>
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        /// <summary>
        /// Read again on every CurrentConfig access, so switching the active config there affects
        /// the next URI built here.
        /// </summary>
        private readonly ICurrentConfigService currentConfigService;
        /// <summary>
        /// Written to only by the catch blocks of GetFullUrl, at trace level.
        /// </summary>
        private readonly IMvxLog mvxLog;
        /// <summary>
        /// Provides the last-sync date for each synchronised entity and the current and default
        /// language ids. These are read fresh each time a URI is built, so updating a sync date
        /// changes the next URI.
        /// </summary>
        private readonly IMainSettings settings;
        /// <summary>
        /// Consulted only by the work-order list and count URIs, for optional lower and upper date
        /// bounds.
        /// </summary>
        private readonly IWorkOrderAdvancedFilterService workOrderAdvancedFilterService;
        #endregion

        #region Constructors
        public TypeToUrlService(
            IMainSettings settings,
            IWorkOrderAdvancedFilterService workOrderAdvancedFilterService,
            ICurrentConfigService currentConfigService,
            IMvxLogProvider mvxLogProvider,
            ICultureAndGlobalizationService cultureAndGlobalizationService)
        {
            this.settings = settings;
            this.workOrderAdvancedFilterService = workOrderAdvancedFilterService;
            this.currentConfigService = currentConfigService;
            // The log is named after the runtime type, so a derived class logs under its own name.
            mvxLog = mvxLogProvider.GetLogFor(GetType().Name);
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Not cached: each access asks currentConfigService again, so a method that reads it twice
        /// could see two different configs if it changes in between.
        /// </summary>
        public Config CurrentConfig => currentConfigService.CurrentConfig;
        #endregion

        #region Methods
        public string BackOfficeToken()
            => BackOfficeToken(CurrentConfig);

        /// <summary>
        /// A null config falls back to the active one; the token is returned as stored, without any
        /// check.
        /// </summary>
        public string BackOfficeToken(Config config)
        {
            config = config ?? CurrentConfig;
            return config.Token;
        }

        public Uri GetFullUrl<T>() => GetFullUrl<T>(CurrentConfig);

        /// <summary>
        /// Resolution order matters: a URI-returning method declared on this type wins over a plain
        /// Config suffix property. The suffix property is tried only when the method lookup yields
        /// null without throwing. The four reflection-related exception types are logged and turned
        /// into a null result. Any other exception, for example from the Uri constructor, reaches
        /// the caller.
        /// </summary>
        public Uri GetFullUrl<T>(Config config)
        {
            try
            {
                var result = UriFromService<T>(config);

                // A null here means no usable declared method was found, not a failure, so the
                // simpler suffix-property lookup is tried next.
                if (result == null)
                    return UriFromConfig<T>(config);

                return result;
            }
            catch (ArgumentNullException aNullException)
            {
                mvxLog.Trace("UriFromConfig Exception {0} => {1}", typeof(T).Name, aNullException.Message);
            }
            catch (TargetInvocationException targetInvocationException)
            {
                mvxLog.Trace("UriFromConfig Exception  {0} => {1}", typeof(T).Name, targetInvocationException.Message);
            }
            catch (TargetParameterCountException targetParameterCountException)
            {
                mvxLog.Trace("UriFromConfig Exception  {0} => {1}", typeof(T).Name, targetParameterCountException.Message);
            }
            catch (InvalidOperationException notFoundMethod)
            {
                mvxLog.Trace("UriFromConfig Exception  {0} => {1}", typeof(T).Name, notFoundMethod.Message);
            }

            // Reached only through one of the catch blocks above; callers must handle a null URI.
            return null;
        }

        public Product? ProductName()
            => ProductName(CurrentConfig);

        /// <summary>
        /// Nullable Product is passed through unchanged, so a config without a product yields null.
        /// </summary>
        public Product? ProductName(Config config)
        {
            config = config ?? CurrentConfig;
            return config.ProductName;
        }

        public Uri UrlRoot()
            => UrlRoot(CurrentConfig);

        /// <summary>
        /// Returns the site root as stored in the config, unlike the WS methods, which all build on
        /// UrlRootWS.
        /// </summary>
        public Uri UrlRoot(Config config)
        {
            config = config ?? CurrentConfig;
            return config.UrlRoot;
        }

        public Uri UrlRootWS()
            => UrlRootWS(CurrentConfig);

        public Uri UrlRootWS(Config config)
        {
            config = config ?? CurrentConfig;
            return config.UrlRootWS;
        }

        public Uri WSAsset(DateTime notModifiedAfterDate, int start, int count)
            => WSAsset(CurrentConfig, notModifiedAfterDate, start, count);

        /// <summary>
        /// The suffix format slots are {0} the caller's cut-off date, {1} the last asset sync date,
        /// {2} start and {3} count. Either date becomes an empty string when it equals
        /// DateTime.MinValue.ToUniversalTime(), which is used as the "not set" marker.
        /// </summary>
        public Uri WSAsset(Config config, DateTime notModifiedAfterDate, int start, int count)
        {
            config = config ?? CurrentConfig;
            var lastSyncDateString = string.Empty;
            // DateTime equality compares ticks only and ignores Kind, so a stored value matches
            // the marker whenever its ticks equal those of the converted minimum.
            if (settings.LastAssetSyncDate != DateTime.MinValue.ToUniversalTime())
            {
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastAssetSyncDate);
            }

            string modifiedAfterString = string.Empty;
            if (notModifiedAfterDate != DateTime.MinValue.ToUniversalTime())
                modifiedAfterString = cultureAndGlobalizationService.ToIsoFormat(notModifiedAfterDate);

            // Adding a string to a Uri uses the Uri's string form, with no separator inserted. Any
            // slash between root and suffix must already be present in one of them.
            return new Uri(
                config.UrlRootWS
                    + string.Format(CultureInfo.CurrentCulture, config.WSAssetSuffix,
                    modifiedAfterString, lastSyncDateString, start, count));
        }

        public Uri WSAssetCount(DateTime notModifiedAfterDate)
            => WSAssetCount(CurrentConfig, notModifiedAfterDate);

        /// <summary>
        /// The same date handling as WSAsset, but only two slots: {0} the cut-off date and {1} the
        /// last asset sync date. Paging is not part of a count request.
        /// </summary>
        public Uri WSAssetCount(Config config, DateTime notModifiedAfterDate)
        {
            config = config ?? CurrentConfig;
            var lastSyncDateString = string.Empty;
            if (settings.LastAssetSyncDate != DateTime.MinValue.ToUniversalTime())
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastAssetSyncDate);

            string modifiedAfterString = string.Empty;
            if (notModifiedAfterDate != DateTime.MinValue.ToUniversalTime())
                modifiedAfterString = cultureAndGlobalizationService.ToIsoFormat(notModifiedAfterDate);

            return new Uri(
                config.UrlRootWS
                    + string.Format(CultureInfo.CurrentCulture, config.WSAssetCountSuffix,
                        modifiedAfterString, lastSyncDateString));
        }

        public Uri WSAssetInformationInfo(string assetId)
            => WSAssetInformationInfo(CurrentConfig, assetId);

        /// <summary>
        /// Config is used as given, with no fallback to CurrentConfig, so callers must pass a
        /// non-null Config. The whole root-plus-suffix string is the format string here. Braces in
        /// the root would therefore be read as placeholders too, and {0} receives the asset id.
        /// </summary>
        public Uri WSAssetInformationInfo(Config config, string assetId)
        {
            // A null id becomes an empty segment rather than reaching the format call.
            assetId = assetId ?? string.Empty;
            return new Uri(
                string.Format(CultureInfo.CurrentCulture,
                    config.UrlRootWS
                    + config.WSAssetInterventionInfoSuffix,
                    assetId));
        }

        public Uri WSAssetInterventionHistory(string assetId, int start, int count)
            => WSAssetInterventionHistory(CurrentConfig, assetId, start, count);

        /// <summary>
        /// Like WSAssetInformationInfo, this uses config without a null fallback. Paging is clamped
        /// before formatting: start=-5, count=0 becomes start=0, count=1, so the server never
        /// receives a negative offset or an empty page. The slots are {0} asset id, {1} start and
        /// {2} count.
        /// </summary>
        public Uri WSAssetInterventionHistory(Config config, string assetId, int start, int count)
        {
            assetId = assetId ?? string.Empty;
            if (start < 0)
                start = 0;

            if (count <= 0)
                count = 1;

            return new Uri(
                string.Format(CultureInfo.CurrentCulture,
                    config.UrlRootWS
                    + config.WSAssetInterventionHistorySuffix,
                    assetId, start, count));
        }

        public Uri WSAssetInterventionHistoryCount(string assetId)
            => WSAssetInterventionHistoryCount(CurrentConfig, assetId);

        /// <summary>
        /// Builds a count request with only the asset id in slot {0}. Config must be non-null, as
        /// there is no fallback.
        /// </summary>
        public Uri WSAssetInterventionHistoryCount(Config config, string assetId)
        {
            assetId = assetId ?? string.Empty;
            return new Uri(
                string.Format(CultureInfo.CurrentCulture,
                    config.UrlRootWS
                    + config.WSAssetInterventionHistoryCountSuffix,
                    assetId));
        }

        public Uri WSAuthentication()
            => WSAuthentication(CurrentConfig);

        /// <summary>
        /// Plain concatenation with no formatting, so any braces in the suffix reach the Uri
        /// unchanged.
        /// </summary>
        public Uri WSAuthentication(Config config)
        {
            config = config ?? CurrentConfig;
            return new Uri(config.UrlRootWS + config.WSAuthenticationSuffix);
        }

        public Uri WSAuthenticationRenew()
            => WSAuthenticationRenew(CurrentConfig);

        /// <summary>
        /// Same shape as WSAuthentication, with the renew suffix.
        /// </summary>
        public Uri WSAuthenticationRenew(Config config)
        {
            config = config ?? CurrentConfig;
            return new Uri(config.UrlRootWS + config.WSAuthenticationRenewSuffix);
        }

        public Uri WSBackOfficeInventory(int start, int count)
                    => WSBackOfficeInventory(CurrentConfig, start, count);

        /// <summary>
        /// Slot order differs from the part, store and storage location lists: here {0} is start,
        /// {1} count and {2} the last inventory sync date. The configured suffix must match this
        /// order.
        /// </summary>
        public Uri WSBackOfficeInventory(Config config, int start, int count)
        {
            config = config ?? CurrentConfig;
            var lastSyncDateString = string.Empty;
            if (settings.LastBackOfficeInventorySyncDate != DateTime.MinValue.ToUniversalTime())
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastBackOfficeInventorySyncDate);

            return new Uri(
                config.UrlRootWS
                    + string.Format(CultureInfo.CurrentCulture, config.WSInventorySuffix,
                        start, count, lastSyncDateString));
        }

        public Uri WSBackOfficeInventoryCount()
                    => WSBackOfficeInventoryCount(CurrentConfig);

        /// <summary>
        /// Single slot {0}: the last back-office inventory sync date, or empty if it was never set.
        /// </summary>
        public Uri WSBackOfficeInventoryCount(Config config)
        {
            config = config ?? CurrentConfig;
            var lastSyncDateString = string.Empty;
            if (settings.LastBackOfficeInventorySyncDate != DateTime.MinValue.ToUniversalTime())
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastBackOfficeInventorySyncDate);

            return
                new Uri(config.UrlRootWS + string.Format(CultureInfo.CurrentCulture, config.WSInventoryCountSuffix, lastSyncDateString));
        }

        /// <summary>
        /// Reads CurrentConfig twice and has no Config overload. The decimal is formatted with the
        /// current culture, so 12.5 becomes "12,5" under a culture that uses a decimal comma.
        /// </summary>
        public Uri WSCustomField(decimal workRequest)
            => new Uri(CurrentConfig.UrlRootWS + string.Format(CultureInfo.CurrentCulture,
                CurrentConfig.WSCustomFieldSuffix, workRequest));

        /// <summary>
        /// Builds exactly the same URI as WSCustomField, from the same suffix and argument. Only
        /// the caller decides whether it is used for a read or a post.
        /// </summary>
        public Uri WSCustomFieldPost(decimal workRequest)
            => new Uri(CurrentConfig.UrlRootWS + string.Format(CultureInfo.CurrentCulture,
                CurrentConfig.WSCustomFieldSuffix, workRequest));

        public Uri WSDisconnect()
            => WSDisconnect(CurrentConfig);

        /// <summary>
        /// Plain root-plus-suffix concatenation, with a null config falling back to the active one.
        /// </summary>
        public Uri WSDisconnect(Config config)
        {
            config = config ?? CurrentConfig;
            return new Uri(config.UrlRootWS + config.WSDisconnectSuffix);
        }

        public Uri WSInfoTime()
        {
            // Taken once into a local so root and suffix come from the same config even if the
            // active one changes. There is no Config overload for this endpoint.
            var curConfig = CurrentConfig;
            return new Uri(
                curConfig.UrlRootWS
                + curConfig.WSBackOfficeInfoTimeSuffix);
        }

        public Uri WSInventoryReport()
            => WSInventoryReport(CurrentConfig);

        /// <summary>
        /// Plain concatenation of the inventory report suffix, with no query values filled in.
        /// </summary>
        public Uri WSInventoryReport(Config config)
        {
            config = config ?? CurrentConfig;
            return new Uri(config.UrlRootWS + config.WSInventoryReportSuffix);
        }

        public Uri WSPart(int start, int count)
                    => WSPart(CurrentConfig, start, count);

        /// <summary>
        /// Slots: {0} last part sync date (empty when unset), {1} start, {2} count. Unlike the
        /// intervention history, start and count are passed through without clamping.
        /// </summary>
        public Uri WSPart(Config config, int start, int count)
        {
            config = config ?? CurrentConfig;
            var lastSyncDateString = string.Empty;
            if (settings.LastPartSyncDate != DateTime.MinValue.ToUniversalTime())
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastPartSyncDate);

            return new Uri(
                config.UrlRootWS +
                    string.Format(CultureInfo.CurrentCulture, config.WSPartSuffix,
                        lastSyncDateString, start, count));
        }

        public Uri WSPartCount()
            => WSPartCount(CurrentConfig);

        /// <summary>
        /// Single slot {0}: the last part sync date, or empty when it equals the "not set" marker.
        /// </summary>
        public Uri WSPartCount(Config config)
        {
            config = config ?? CurrentConfig;
            var lastSyncDateString = string.Empty;
            if (settings.LastPartSyncDate != DateTime.MinValue.ToUniversalTime())
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastPartSyncDate);

            return new Uri(
                config.UrlRootWS
                    + string.Format(CultureInfo.CurrentCulture, config.WSPartCountSuffix,
                        lastSyncDateString));
        }

        public Uri WSPutWorkOrder()
            => WSPutWorkOrder(CurrentConfig);

        /// <summary>
        /// The work-order, work-request and file upload URIs that follow use plain concatenation.
        /// Their suffixes are never formatted, so they carry no per-call values.
        /// </summary>
        public Uri WSPutWorkOrder(Config config)
        {
            config = config ?? CurrentConfig;
            return new Uri(config.UrlRootWS + config.WSPutWorkOrderSuffix);
        }

        public Uri WSPutWorkRequest()
            => WSPutWorkRequest(CurrentConfig);

        public Uri WSPutWorkRequest(Config config)
        {
            config = config ?? CurrentConfig;
            return new Uri(config.UrlRootWS + config.WSPutWorkRequestSuffix);
        }

        public Uri WSPutWorkRequestFile()
            => WSPutWorkRequestFile(CurrentConfig);

        public Uri WSPutWorkRequestFile(Config config)
        {
            config = config ?? CurrentConfig;
            return new Uri(config.UrlRootWS + config.WSPutWorkRequestFileSuffix);
        }

        public Uri WSSendReadables()
            => WSSendReadables(CurrentConfig);

        /// <summary>
        /// The method name and the config property differ: this returns the root plus
        /// WSPutMeterInputSuffix.
        /// </summary>
        public Uri WSSendReadables(Config config)
        {
            config = config ?? CurrentConfig;
            return new Uri(config.UrlRootWS + config.WSPutMeterInputSuffix);
        }

        public Uri WSStorageLocation(int start, int count)
                    => WSStorageLocation(CurrentConfig, start, count);

        /// <summary>
        /// Slots: {0} last storage location sync date, {1} start, {2} count.
        /// </summary>
        public Uri WSStorageLocation(Config config, int start, int count)
        {
            config = config ?? CurrentConfig;
            var lastSyncDateString = string.Empty;
            if (settings.LastStorageLocationSyncDate != DateTime.MinValue.ToUniversalTime())
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastStorageLocationSyncDate);

            return new Uri(
                config.UrlRootWS
                    + string.Format(CultureInfo.CurrentCulture, config.WSStorageLocationSuffix,
                        lastSyncDateString, start, count));
        }

        public Uri WSStorageLocationCount()
            => WSStorageLocationCount(CurrentConfig);

        /// <summary>
        /// Single slot {0}: the last storage location sync date or empty.
        /// </summary>
        public Uri WSStorageLocationCount(Config config)
        {
            config = config ?? CurrentConfig;
            var lastSyncDateString = string.Empty;
            if (settings.LastStorageLocationSyncDate != DateTime.MinValue.ToUniversalTime())
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastStorageLocationSyncDate);

            return new Uri(
                config.UrlRootWS
                    + string.Format(CultureInfo.CurrentCulture, config.WSStorageLocationCountSuffix,
                        lastSyncDateString));
        }

        public Uri WSStore(int start, int count)
            => WSStore(CurrentConfig, start, count);

        /// <summary>
        /// Slots: {0} last store sync date, {1} start, {2} count.
        /// </summary>
        public Uri WSStore(Config config, int start, int count)
        {
            config = config ?? CurrentConfig;
            var lastSyncDateString = string.Empty;
            if (settings.LastStoreSyncDate != DateTime.MinValue.ToUniversalTime())
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastStoreSyncDate);

            return new Uri(
                config.UrlRootWS
                    + string.Format(CultureInfo.CurrentCulture, config.WSStoreSuffix,
                        lastSyncDateString, start, count));
        }

        public Uri WSStoreCount()
            => WSStoreCount(CurrentConfig);

        /// <summary>
        /// Single slot {0}: the last store sync date or empty.
        /// </summary>
        public Uri WSStoreCount(Config config)
        {
            config = config ?? CurrentConfig;
            var lastSyncDateString = string.Empty;
            if (settings.LastStoreSyncDate != DateTime.MinValue.ToUniversalTime())
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastStoreSyncDate);

            return new Uri(
                config.UrlRootWS
                    + string.Format(CultureInfo.CurrentCulture, config.WSStoreCountSuffix,
                        lastSyncDateString));
        }

        public Uri WSTranslation()
            => WSTranslation(CurrentConfig);

        /// <summary>
        /// The language id fills slot {0}. CurrentLang is used when non-empty, otherwise
        /// DefaultLang.Id; for example, an empty CurrentLang with default "en" yields "en".
        /// DefaultLang must be non-null whenever CurrentLang is empty.
        /// </summary>
        public Uri WSTranslation(Config config)
        {
            config = config ?? CurrentConfig;
            var result = string.IsNullOrEmpty(settings.CurrentLang) ? settings.DefaultLang.Id : settings.CurrentLang;

            return new Uri(
                config.UrlRootWS
                    + string.Format(CultureInfo.CurrentCulture, config.WSTranslationSuffix,
                        result));
        }

        public Uri WSUpdatePushToken()
            => WSUpdatePushToken(CurrentConfig);

        /// <summary>
        /// Plain root-plus-suffix concatenation for the push token update endpoint.
        /// </summary>
        public Uri WSUpdatePushToken(Config config)
        {
            config = config ?? CurrentConfig;
            return new Uri(config.UrlRootWS + config.WSUpdatePushTokenSuffix);
        }

        public Uri WSUser()
            => WSUser(CurrentConfig);

        /// <summary>
        /// Plain concatenation of the user suffix. It is also a typical target of GetFullUrl,
        /// through its single-parameter overload.
        /// </summary>
        public Uri WSUser(Config config)
        {
            config = config ?? CurrentConfig;
            return new Uri(config.UrlRootWS + config.WSUserSuffix);
        }

        public Uri WSWorkingRequestType(int start, int count)
                    => WSWorkingRequestType(CurrentConfig, start, count);

        /// <summary>
        /// Slots: {0} last working request type sync date, {1} start, {2} count.
        /// </summary>
        public Uri WSWorkingRequestType(Config config, int start, int count)
        {
            config = config ?? CurrentConfig;
            var lastSyncDateString = string.Empty;
            if (settings.LastWorkingRequestTypeSyncDate != DateTime.MinValue.ToUniversalTime())
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastWorkingRequestTypeSyncDate);

            return new Uri(
                config.UrlRootWS
                    + string.Format(CultureInfo.CurrentCulture, config.WSWorkingRequestTypeSuffix,
                        lastSyncDateString, start, count));
        }

        public Uri WSWorkingRequestTypeCount()
            => WSWorkingRequestTypeCount(CurrentConfig);

        /// <summary>
        /// Single slot {0}: the last working request type sync date or empty.
        /// </summary>
        public Uri WSWorkingRequestTypeCount(Config config)
        {
            config = config ?? CurrentConfig;
            var lastSyncDateString = string.Empty;
            if (settings.LastWorkingRequestTypeSyncDate != DateTime.MinValue.ToUniversalTime())
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastWorkingRequestTypeSyncDate);

            return new Uri(
                config.UrlRootWS + string.Format(CultureInfo.CurrentCulture,
                    config.WSWorkingRequestTypeCountSuffix, lastSyncDateString));
        }

        public Uri WSWorkOrder(DateTime notModifiedAfterDate, int start, int count)
            => WSWorkOrder(CurrentConfig, notModifiedAfterDate, start, count);

        /// <summary>
        /// The suffix has seven slots: {0} language, {1} start, {2} count, {3} cut-off date, {4}
        /// last work-order sync date, {5} lower bound and {6} upper bound. Any slot without a value
        /// is filled with an empty string, so the suffix must tolerate empty parameters.
        /// </summary>
        public Uri WSWorkOrder(Config config, DateTime notModifiedAfterDate, int start, int count)
        {
            config = config ?? CurrentConfig;
            // The same language choice as WSTranslation: CurrentLang, or DefaultLang.Id when
            // CurrentLang is empty.
            var result = string.IsNullOrEmpty(settings.CurrentLang) ? settings.DefaultLang.Id : settings.CurrentLang;

            var lastSyncDateString = string.Empty;
            if (settings.LastWorkOrderSyncDate != DateTime.MinValue.ToUniversalTime())
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastWorkOrderSyncDate);

            var lowerLimitDate = string.Empty;
            var upperLimitDate = string.Empty;

            // Bounds are added only while some advanced filter is enabled. With filters off, both
            // slots stay empty even if the filter service still holds dates.
            if (workOrderAdvancedFilterService.AnyAdvancedFilterEnabled)
            {
                var lowerLimitLocalDate = this.workOrderAdvancedFilterService.GetSyncLowerLimitDate();
                var upperLimitLocalDate = this.workOrderAdvancedFilterService.GetSyncUpperLimitDate();

                // The bounds are percent-escaped before being inserted; for example ':' becomes
                // %3A and '+' becomes %2B. The other date slots receive the ISO text as returned.
                if (lowerLimitLocalDate.HasValue)
                    lowerLimitDate = Uri.EscapeDataString(cultureAndGlobalizationService.ToIsoFormat(lowerLimitLocalDate.Value));

                if (upperLimitLocalDate.HasValue)
                    upperLimitDate = Uri.EscapeDataString(cultureAndGlobalizationService.ToIsoFormat(upperLimitLocalDate.Value));
            }

            var modifiedAfterString = string.Empty;
            if (notModifiedAfterDate != DateTime.MinValue.ToUniversalTime())
                modifiedAfterString = cultureAndGlobalizationService.ToIsoFormat(notModifiedAfterDate);

            return new Uri(
                config.UrlRootWS +
                    string.Format(CultureInfo.CurrentCulture, config.WSWorkOrderSuffix,
                        result, start, count, modifiedAfterString, lastSyncDateString, lowerLimitDate, upperLimitDate));
        }

        public Uri WSWorkOrderCount(DateTime notModifiedAfterDate)
            => WSWorkOrderCount(CurrentConfig, notModifiedAfterDate);

        /// <summary>
        /// Uses the same filter-bound logic as WSWorkOrder, but with four slots: {0} cut-off date,
        /// {1} last work-order sync date, {2} lower bound and {3} upper bound. There is no language
        /// or paging.
        /// </summary>
        public Uri WSWorkOrderCount(Config config, DateTime notModifiedAfterDate)
        {
            config = config ?? CurrentConfig;
            var lastSyncDateString = string.Empty;
            if (settings.LastWorkOrderSyncDate != DateTime.MinValue.ToUniversalTime())
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastWorkOrderSyncDate);

            var lowerLimitDate = string.Empty;
            var upperLimitDate = string.Empty;

            // Must stay in step with WSWorkOrder so the count matches the list it pages through.
            if (workOrderAdvancedFilterService.AnyAdvancedFilterEnabled)
            {
                var lowerLimitLocalDate = this.workOrderAdvancedFilterService.GetSyncLowerLimitDate();
                var upperLimitLocalDate = this.workOrderAdvancedFilterService.GetSyncUpperLimitDate();

                if (lowerLimitLocalDate.HasValue)
                    lowerLimitDate = Uri.EscapeDataString(cultureAndGlobalizationService.ToIsoFormat(lowerLimitLocalDate.Value));

                if (upperLimitLocalDate.HasValue)
                    upperLimitDate = Uri.EscapeDataString(cultureAndGlobalizationService.ToIsoFormat(upperLimitLocalDate.Value));
            }

            var modifiedAfterString = string.Empty;
            if (notModifiedAfterDate != DateTime.MinValue.ToUniversalTime())
                modifiedAfterString = cultureAndGlobalizationService.ToIsoFormat(notModifiedAfterDate);

            return new Uri(
                config.UrlRootWS
                    + string.Format(CultureInfo.CurrentCulture, config.WSWorkOrderCountSuffix,
                        modifiedAfterString, lastSyncDateString, lowerLimitDate, upperLimitDate));
        }

        public Uri WSWorkReport()
            => WSWorkReport(CurrentConfig);

        /// <summary>
        /// Plain concatenation for the work report endpoint; no values are formatted into it.
        /// </summary>
        public Uri WSWorkReport(Config config)
        {
            config = config ?? CurrentConfig;
            return new Uri(config.UrlRootWS + config.WSWorkReportSuffix);
        }

        public Uri WSWorkReportFile()
            => WSWorkReportFile(CurrentConfig);

        /// <summary>
        /// Plain concatenation for the work report file endpoint.
        /// </summary>
        public Uri WSWorkReportFile(Config config)
        {
            config = config ?? CurrentConfig;
            return new Uri(config.UrlRootWS + config.WSWorkReportFileSuffix);
        }

        /// <summary>
        /// Gets signature post <see cref="Uri"/>
        /// </summary>
        /// <returns>The signature.</returns>
        public Uri WSWorkReportSignature()
            => WSWorkReportSignature(CurrentConfig);

        /// <summary>
        /// The root plus the signature suffix, with a null config falling back to the active one.
        /// </summary>
        public Uri WSWorkReportSignature(Config config)
        {
            config = config ?? CurrentConfig;
            return new Uri(config.UrlRootWS + config.WSWorkReportSignatureSuffix);
        }

        public Uri WSWorkRequest(DateTime notModifiedAfterDate, int start, int count)
            => WSWorkRequest(CurrentConfig, notModifiedAfterDate, start, count);

        /// <summary>
        /// Slot order differs from the work-order list: {0} start, {1} count, {2} cut-off date and
        /// {3} last work-request sync date. No language or filter bounds are used.
        /// </summary>
        public Uri WSWorkRequest(Config config, DateTime notModifiedAfterDate, int start, int count)
        {
            config = config ?? CurrentConfig;
            var lastSyncDateString = string.Empty;
            if (settings.LastWorkRequestSyncDate != DateTime.MinValue.ToUniversalTime())
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastWorkRequestSyncDate);

            string modifiedAfterString = string.Empty;
            if (notModifiedAfterDate != DateTime.MinValue.ToUniversalTime())
                modifiedAfterString = cultureAndGlobalizationService.ToIsoFormat(notModifiedAfterDate);

            return new Uri(
                config.UrlRootWS
                    + string.Format(CultureInfo.CurrentCulture, config.WSWorkRequestSuffix,
                        start, count, modifiedAfterString, lastSyncDateString));
        }

        public Uri WSWorkRequestCount(DateTime notModifiedAfterDate)
            => WSWorkRequestCount(CurrentConfig, notModifiedAfterDate);

        /// <summary>
        /// Two slots: {0} cut-off date and {1} last work-request sync date, each empty when it
        /// equals the "not set" marker.
        /// </summary>
        public Uri WSWorkRequestCount(Config config, DateTime notModifiedAfterDate)
        {
            config = config ?? CurrentConfig;
            var lastSyncDateString = string.Empty;
            if (settings.LastWorkRequestSyncDate != DateTime.MinValue.ToUniversalTime())
                lastSyncDateString = cultureAndGlobalizationService.ToIsoFormat(settings.LastWorkRequestSyncDate);

            string modifiedAfterString = string.Empty;
            if (notModifiedAfterDate != DateTime.MinValue.ToUniversalTime())
                modifiedAfterString = cultureAndGlobalizationService.ToIsoFormat(notModifiedAfterDate);

            return new Uri(
                config.UrlRootWS
                    + string.Format(CultureInfo.CurrentCulture, config.WSWorkRequestCountSuffix,
                        modifiedAfterString, lastSyncDateString));
        }

        public Uri WSWorkState()
            => WSWorkState(CurrentConfig);

        /// <summary>
        /// The language id, chosen as in WSTranslation, fills slot {0}.
        /// </summary>
        public Uri WSWorkState(Config config)
        {
            config = config ?? CurrentConfig;
            var result = string.IsNullOrEmpty(settings.CurrentLang) ? settings.DefaultLang.Id : settings.CurrentLang;

            return new Uri(
                config.UrlRootWS
                    + string.Format(CultureInfo.CurrentCulture, config.WSWorkStateSuffix, result));
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Fallback used by GetFullUrl when no service method applies. If GetWSName returns
        /// "WSUser", the public Config property "WSUserSuffix" is read and appended to the root.
        /// The suffix is appended without formatting, so any placeholders stay unfilled. A
        /// non-string property value becomes null through "as", leaving only the root. No matching
        /// property gives null.
        /// </summary>
        private Uri UriFromConfig<T>(Config config)
        {
            var wsName = typeof(T).GetWSName();
            // GetRuntimeProperty finds public properties, including inherited ones, by exact name.
            var suffixConfigProperty = typeof(Config).GetRuntimeProperty(wsName + "Suffix");
            if (suffixConfigProperty != null)
            {
                return
                    new Uri(UrlRootWS(config)
                            + (suffixConfigProperty.GetMethod.Invoke(config, null) as string));
            }

            return null;
        }

        /// <summary>
        /// Looks only at methods declared on the runtime type itself, not on base types, whose name
        /// equals T's web service name. It takes the first overload with at least one parameter,
        /// and which one is first follows reflection order. That overload is called with config as
        /// the only argument.
        /// </summary>
        private Uri UriFromService<T>(Config config)
        {
            var wsType = GetType();
            var wsName = typeof(T).GetWSName();
            var methodList = wsType.GetTypeInfo().GetDeclaredMethods(wsName);
            if (methodList != null
                && methodList.Any()
            )
            {

                // The parameterless overloads are skipped because they cannot take the config. An
                // overload needing more arguments, such as WSPart(Config, int, int), throws
                // TargetParameterCountException. GetFullUrl catches that, and null is returned
                // without trying the suffix property.
                var method = methodList.FirstOrDefault(x => x.GetParameters().Any());
                // A method with a non-Uri return type is ignored, so the lookup falls through to
                // null and GetFullUrl tries the config property instead.
                if (method != null && method.ReturnType == typeof(Uri))
                    return method.Invoke(this, new object[] { config }) as Uri;
            }

            return null;
        }
        #endregion
    }
}
