/*
 * Contract that maps a configuration to back-office web service addresses, a token and a product.
 * Nearly every member comes in a pair: one form without a Config and one that takes a Config as
 * its first argument; only WSBackOfficeInventoryCount, WSCustomField and WSInfoTime lack the
 * Config form. The paged endpoints for assets, asset intervention history, parts, stores, storage
 * locations, working request types, work orders, work requests and back-office inventory take
 * start and count. Each of them has a matching Count method.
 */
using System;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ITypeToUrlService
    {
        /// <summary>
        /// CurrentConfig is read-only; any other configuration is passed to the overloads that take
        /// a Config.
        /// </summary>
        Config CurrentConfig { get; }

        string BackOfficeToken();
        string BackOfficeToken(Config config);
        /// <summary>
        /// GetFullUrl takes no value of T, so the type argument, together with the config in the
        /// second overload, is its only input.
        /// </summary>
        Uri GetFullUrl<T>();
        Uri GetFullUrl<T>(Config config);
        /// <summary>
        /// The return type is a nullable Product, so the result can be null.
        /// </summary>
        Product? ProductName();
        Product? ProductName(Config config);
        Uri UrlRoot();
        Uri UrlRoot(Config config);
        Uri UrlRootWS();
        Uri UrlRootWS(Config config);
        /// <summary>
        /// Asset, work order and work request lists and their counts also take a
        /// notModifiedAfterDate along with the paging values.
        /// </summary>
        Uri WSAsset(DateTime notModifiedAfterDate, int start, int count);
        Uri WSAsset(Config config, DateTime notModifiedAfterDate, int start, int count);
        Uri WSAssetCount(DateTime notModifiedAfterDate);
        Uri WSAssetCount(Config config, DateTime notModifiedAfterDate);
        Uri WSAssetInformationInfo(string assetId);
        Uri WSAssetInformationInfo(Config config, string assetId);
        /// <summary>
        /// Intervention history is paged per asset id, and its count endpoint is keyed by the same
        /// id.
        /// </summary>
        Uri WSAssetInterventionHistory(string assetId, int start, int count);
        Uri WSAssetInterventionHistory(Config config, string assetId, int start, int count);
        Uri WSAssetInterventionHistoryCount(string assetId);
        Uri WSAssetInterventionHistoryCount(Config config, string assetId);
        Uri WSAuthentication();
        Uri WSAuthentication(Config config);
        Uri WSAuthenticationRenew();
        Uri WSAuthenticationRenew(Config config);
        Uri WSBackOfficeInventory(int start, int count);
        Uri WSBackOfficeInventory(Config config, int start, int count);
        /// <summary>
        /// Unlike WSBackOfficeInventory, this count has no Config overload.
        /// </summary>
        Uri WSBackOfficeInventoryCount();
        /// <summary>
        /// This endpoint takes a decimal named workRequest and has no Config overload.
        /// </summary>
        Uri WSCustomField(decimal workRequest);
        Uri WSDisconnect();
        Uri WSDisconnect(Config config);
        /// <summary>
        /// WSInfoTime takes no arguments and has no Config overload.
        /// </summary>
        Uri WSInfoTime();
        Uri WSInventoryReport();
        Uri WSInventoryReport(Config config);
        Uri WSPart(int start, int count);
        Uri WSPart(Config config, int start, int count);
        Uri WSPartCount();
        Uri WSPartCount(Config config);
        Uri WSPutWorkOrder();
        Uri WSPutWorkOrder(Config config);
        Uri WSPutWorkRequest();
        Uri WSPutWorkRequest(Config config);
        Uri WSPutWorkRequestFile();
        Uri WSPutWorkRequestFile(Config config);
        Uri WSSendReadables();
        Uri WSSendReadables(Config config);
        Uri WSStorageLocation(int start, int count);
        Uri WSStorageLocation(Config config, int start, int count);
        Uri WSStorageLocationCount();
        Uri WSStorageLocationCount(Config config);
        Uri WSStore(int start, int count);
        Uri WSStore(Config config, int start, int count);
        Uri WSStoreCount();
        Uri WSStoreCount(Config config);
        Uri WSTranslation();
        Uri WSTranslation(Config config);
        Uri WSUpdatePushToken();
        Uri WSUpdatePushToken(Config config);
        Uri WSWorkingRequestType(int start, int count);
        Uri WSWorkingRequestType(Config config, int start, int count);
        Uri WSWorkingRequestTypeCount();
        Uri WSWorkingRequestTypeCount(Config config);
        Uri WSWorkOrder(DateTime notModifiedAfterDate, int start, int count);
        Uri WSWorkOrder(Config config, DateTime notModifiedAfterDate, int start, int count);
        Uri WSWorkOrderCount(DateTime notModifiedAfterDate);
        Uri WSWorkOrderCount(Config config, DateTime notModifiedAfterDate);
        Uri WSWorkReport();
        Uri WSWorkReport(Config config);
        Uri WSWorkReportFile();
        Uri WSWorkReportFile(Config config);
        Uri WSWorkReportSignature();
        Uri WSWorkReportSignature(Config config);
        Uri WSWorkRequest(DateTime notModifiedAfterDate, int start, int count);
        Uri WSWorkRequest(Config config, DateTime notModifiedAfterDate, int start, int count);
        Uri WSWorkRequestCount(DateTime notModifiedAfterDate);
        Uri WSWorkRequestCount(Config config, DateTime notModifiedAfterDate);
        Uri WSWorkState();
        Uri WSWorkState(Config config);
    }
}
