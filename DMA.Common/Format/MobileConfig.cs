using DMA.Common.Enums;

namespace DMA.Common.Format
{
    /// <summary>
    /// Configuration of one back-office server, as the back office returns it at sign-in: its
    /// address, the session token, the user, and the path of each web service relative to the
    /// web-service root (some are format strings whose placeholders the app fills).
    /// </summary>
    public class MobileConfig
    {
        /// <summary>
        /// Name of the server, matched against the name of a QR code address.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Rank of the server among the servers of the back office, for fail-over.
        /// </summary>
        public int ConfigOrder { get; set; }

        /// <summary>
        /// Back-office product.
        /// </summary>
        public Product ProductName { get; set; }

        /// <summary>
        /// Protocol of the server address, "http" or "https".
        /// </summary>
        public string ServerProtocol { get; set; }

        /// <summary>
        /// Host of the server address.
        /// </summary>
        public string ServerHost { get; set; }

        /// <summary>
        /// Port of the server address, 0 for the protocol default.
        /// </summary>
        public int ServerPort { get; set; }

        /// <summary>
        /// Path of the web-service root on the server.
        /// </summary>
        public string PrefixWS { get; set; }

        /// <summary>
        /// Session token, sent with every call.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Identifier of the signed-in user.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Culture of the signed-in user.
        /// </summary>
        public string DefaultLanguage { get; set; }

        /// <summary>
        /// Company the user signed into.
        /// </summary>
        public string SocietyId { get; set; }

        #region Web-service paths

        /// <summary>
        /// Path of the AppMovement web service.
        /// </summary>
        public string WSAppMovementSuffix { get; set; }

        /// <summary>
        /// Path of the AssetBrand web service.
        /// </summary>
        public string WSAssetBrandSuffix { get; set; }

        /// <summary>
        /// Path of the AssetCount web service.
        /// </summary>
        public string WSAssetCountSuffix { get; set; }

        /// <summary>
        /// Path of the AssetCriticality web service.
        /// </summary>
        public string WSAssetCriticalitySuffix { get; set; }

        /// <summary>
        /// Path of the AssetFamilyCause web service.
        /// </summary>
        public string WSAssetFamilyCauseSuffix { get; set; }

        /// <summary>
        /// Path of the AssetFamilyEffect web service.
        /// </summary>
        public string WSAssetFamilyEffectSuffix { get; set; }

        /// <summary>
        /// Path of the AssetFamilyRemedy web service.
        /// </summary>
        public string WSAssetFamilyRemedySuffix { get; set; }

        /// <summary>
        /// Path of the AssetFamily web service.
        /// </summary>
        public string WSAssetFamilySuffix { get; set; }

        /// <summary>
        /// Path of the AssetInterventionHistoryCount web service.
        /// </summary>
        public string WSAssetInterventionHistoryCountSuffix { get; set; }

        /// <summary>
        /// Path of the AssetInterventionHistory web service.
        /// </summary>
        public string WSAssetInterventionHistorySuffix { get; set; }

        /// <summary>
        /// Path of the AssetInterventionInfo web service.
        /// </summary>
        public string WSAssetInterventionInfoSuffix { get; set; }

        /// <summary>
        /// Path of the AssetModel web service.
        /// </summary>
        public string WSAssetModelSuffix { get; set; }

        /// <summary>
        /// Path of the AssetState web service.
        /// </summary>
        public string WSAssetStateSuffix { get; set; }

        /// <summary>
        /// Path of the Asset web service.
        /// </summary>
        public string WSAssetSuffix { get; set; }

        /// <summary>
        /// Path of the AuthenticationRenew web service.
        /// </summary>
        public string WSAuthenticationRenewSuffix { get; set; }

        /// <summary>
        /// Path of the Authentication web service.
        /// </summary>
        public string WSAuthenticationSuffix { get; set; }

        /// <summary>
        /// Path of the BackOfficeInfo web service.
        /// </summary>
        public string WSBackOfficeInfoSuffix { get; set; }

        /// <summary>
        /// Path of the BackOfficeInfoTime web service.
        /// </summary>
        public string WSBackOfficeInfoTimeSuffix { get; set; }

        /// <summary>
        /// Path of the BodyAppWorkOrderState web service.
        /// </summary>
        public string WSBodyAppWorkOrderStateSuffix { get; set; }

        /// <summary>
        /// Path of the BodyCategory web service.
        /// </summary>
        public string WSBodyCategorySuffix { get; set; }

        /// <summary>
        /// Path of the BodyCause web service.
        /// </summary>
        public string WSBodyCauseSuffix { get; set; }

        /// <summary>
        /// Path of the BodyCustomField web service.
        /// </summary>
        public string WSBodyCustomFieldSuffix { get; set; }

        /// <summary>
        /// Path of the BodyDefaultValue web service.
        /// </summary>
        public string WSBodyDefaultValueSuffix { get; set; }

        /// <summary>
        /// Path of the BodyEffect web service.
        /// </summary>
        public string WSBodyEffectSuffix { get; set; }

        /// <summary>
        /// Path of the BodyOperatingStatus web service.
        /// </summary>
        public string WSBodyOperatingStatusSuffix { get; set; }

        /// <summary>
        /// Path of the BodyPriority web service.
        /// </summary>
        public string WSBodyPrioritySuffix { get; set; }

        /// <summary>
        /// Path of the BodyRemedy web service.
        /// </summary>
        public string WSBodyRemedySuffix { get; set; }

        /// <summary>
        /// Path of the BodyRequester web service.
        /// </summary>
        public string WSBodyRequesterSuffix { get; set; }

        /// <summary>
        /// Path of the BodyRightsDocument web service.
        /// </summary>
        public string WSBodyRightsDocumentSuffix { get; set; }

        /// <summary>
        /// Path of the Body web service.
        /// </summary>
        public string WSBodySuffix { get; set; }

        /// <summary>
        /// Path of the BodyTechnology web service.
        /// </summary>
        public string WSBodyTechnologySuffix { get; set; }

        /// <summary>
        /// Path of the BodyWorkType web service.
        /// </summary>
        public string WSBodyWorkTypeSuffix { get; set; }

        /// <summary>
        /// Path of the Category web service.
        /// </summary>
        public string WSCategorySuffix { get; set; }

        /// <summary>
        /// Path of the Cause web service.
        /// </summary>
        public string WSCauseSuffix { get; set; }

        /// <summary>
        /// Path of the ControlParam web service.
        /// </summary>
        public string WSControlParamSuffix { get; set; }

        /// <summary>
        /// Path of the CustomField web service.
        /// </summary>
        public string WSCustomFieldSuffix { get; set; }

        /// <summary>
        /// Path of the Disconnect web service.
        /// </summary>
        public string WSDisconnectSuffix { get; set; }

        /// <summary>
        /// Path of the Effect web service.
        /// </summary>
        public string WSEffectSuffix { get; set; }

        /// <summary>
        /// Path of the InventoryCount web service.
        /// </summary>
        public string WSInventoryCountSuffix { get; set; }

        /// <summary>
        /// Path of the InventoryReport web service.
        /// </summary>
        public string WSInventoryReportSuffix { get; set; }

        /// <summary>
        /// Path of the InventoryState web service.
        /// </summary>
        public string WSInventoryStateSuffix { get; set; }

        /// <summary>
        /// Path of the Inventory web service.
        /// </summary>
        public string WSInventorySuffix { get; set; }

        /// <summary>
        /// Path of the Issuer web service.
        /// </summary>
        public string WSIssuerSuffix { get; set; }

        /// <summary>
        /// Path of the JobTaskParameter web service.
        /// </summary>
        public string WSJobTaskParameterSuffix { get; set; }

        /// <summary>
        /// Path of the Languages web service.
        /// </summary>
        public string WSLanguagesSuffix { get; set; }

        /// <summary>
        /// Path of the OperationgStatus web service.
        /// </summary>
        public string WSOperationgStatusSuffix { get; set; }

        /// <summary>
        /// Path of the PartCount web service.
        /// </summary>
        public string WSPartCountSuffix { get; set; }

        /// <summary>
        /// Path of the Part web service.
        /// </summary>
        public string WSPartSuffix { get; set; }

        /// <summary>
        /// Path of the PutMeterInput web service.
        /// </summary>
        public string WSPutMeterInputSuffix { get; set; }

        /// <summary>
        /// Path of the PutWorkOrder web service.
        /// </summary>
        public string WSPutWorkOrderSuffix { get; set; }

        /// <summary>
        /// Path of the PutWorkRequestFile web service.
        /// </summary>
        public string WSPutWorkRequestFileSuffix { get; set; }

        /// <summary>
        /// Path of the PutWorkRequest web service.
        /// </summary>
        public string WSPutWorkRequestSuffix { get; set; }

        /// <summary>
        /// Path of the QuickAction web service.
        /// </summary>
        public string WSQuickActionSuffix { get; set; }

        /// <summary>
        /// Path of the Recipient web service.
        /// </summary>
        public string WSRecipientSuffix { get; set; }

        /// <summary>
        /// Path of the Remedy web service.
        /// </summary>
        public string WSRemedySuffix { get; set; }

        /// <summary>
        /// Path of the Requester web service.
        /// </summary>
        public string WSRequesterSuffix { get; set; }

        /// <summary>
        /// Path of the Rights web service.
        /// </summary>
        public string WSRightsSuffix { get; set; }

        /// <summary>
        /// Path of the SharedRightsDocument web service.
        /// </summary>
        public string WSSharedRightsDocumentSuffix { get; set; }

        /// <summary>
        /// Path of the StorageLocationCount web service.
        /// </summary>
        public string WSStorageLocationCountSuffix { get; set; }

        /// <summary>
        /// Path of the StorageLocation web service.
        /// </summary>
        public string WSStorageLocationSuffix { get; set; }

        /// <summary>
        /// Path of the StoreCount web service.
        /// </summary>
        public string WSStoreCountSuffix { get; set; }

        /// <summary>
        /// Path of the Store web service.
        /// </summary>
        public string WSStoreSuffix { get; set; }

        /// <summary>
        /// Path of the TaskResponse web service.
        /// </summary>
        public string WSTaskResponseSuffix { get; set; }

        /// <summary>
        /// Path of the Technician web service.
        /// </summary>
        public string WSTechnicianSuffix { get; set; }

        /// <summary>
        /// Path of the Translation web service.
        /// </summary>
        public string WSTranslationSuffix { get; set; }

        /// <summary>
        /// Path of the Unit web service.
        /// </summary>
        public string WSUnitSuffix { get; set; }

        /// <summary>
        /// Path of the UpdatePushToken web service.
        /// </summary>
        public string WSUpdatePushTokenSuffix { get; set; }

        /// <summary>
        /// Path of the User web service.
        /// </summary>
        public string WSUserSuffix { get; set; }

        /// <summary>
        /// Path of the WorkOrderCount web service.
        /// </summary>
        public string WSWorkOrderCountSuffix { get; set; }

        /// <summary>
        /// Path of the WorkOrderState web service.
        /// </summary>
        public string WSWorkOrderStateSuffix { get; set; }

        /// <summary>
        /// Path of the WorkOrder web service.
        /// </summary>
        public string WSWorkOrderSuffix { get; set; }

        /// <summary>
        /// Path of the WorkPriority web service.
        /// </summary>
        public string WSWorkPrioritySuffix { get; set; }

        /// <summary>
        /// Path of the WorkReportFile web service.
        /// </summary>
        public string WSWorkReportFileSuffix { get; set; }

        /// <summary>
        /// Path of the WorkReportSignature web service.
        /// </summary>
        public string WSWorkReportSignatureSuffix { get; set; }

        /// <summary>
        /// Path of the WorkReport web service.
        /// </summary>
        public string WSWorkReportSuffix { get; set; }

        /// <summary>
        /// Path of the WorkRequestCount web service.
        /// </summary>
        public string WSWorkRequestCountSuffix { get; set; }

        /// <summary>
        /// Path of the WorkRequestState web service.
        /// </summary>
        public string WSWorkRequestStateSuffix { get; set; }

        /// <summary>
        /// Path of the WorkRequest web service.
        /// </summary>
        public string WSWorkRequestSuffix { get; set; }

        /// <summary>
        /// Path of the WorkRequestTitle web service.
        /// </summary>
        public string WSWorkRequestTitleSuffix { get; set; }

        /// <summary>
        /// Path of the WorkRequestToWorkOrder web service.
        /// </summary>
        public string WSWorkRequestToWorkOrderSuffix { get; set; }

        /// <summary>
        /// Path of the WorkState web service.
        /// </summary>
        public string WSWorkStateSuffix { get; set; }

        /// <summary>
        /// Path of the WorkTechno web service.
        /// </summary>
        public string WSWorkTechnoSuffix { get; set; }

        /// <summary>
        /// Path of the WorkType web service.
        /// </summary>
        public string WSWorkTypeSuffix { get; set; }

        /// <summary>
        /// Path of the WorkingRequestTypeCount web service.
        /// </summary>
        public string WSWorkingRequestTypeCountSuffix { get; set; }

        /// <summary>
        /// Path of the WorkingRequestType web service.
        /// </summary>
        public string WSWorkingRequestTypeSuffix { get; set; }

        #endregion
    }
}
