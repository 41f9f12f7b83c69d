-- Initial schema of the local database: one table per model that the database code stores,
-- with the model's properties as columns (dates and time spans as ticks).

create table "AdfsConfiguration" (
    "Id" varchar primary key not null,
    "FederationConfigurationId" varchar,
    "ResourceAppId" varchar
);

create table "AppWOFile" (
    "RefWO" varchar,
    "CreationDateOffset" bigint,
    "CreationDateUtc" bigint,
    "Id" varchar primary key not null,
    "FileName" varchar
);

create table "AppWOPart" (
    "RefWO" varchar,
    "DifferenceQuantity" float,
    "Id" varchar primary key not null,
    "PartId" varchar,
    "Code" varchar,
    "StoreId" varchar,
    "UnitId" varchar,
    "Achieved" integer
);

create table "AppWOTechnician" (
    "RefWO" varchar,
    "InterventionTimeDifferenceQuantity" float,
    "Id" varchar primary key not null,
    "RefTechnician" varchar,
    "Achieved" integer
);

create table "AppWorkOrder" (
    "DowntimeTimeSpan" bigint,
    "IsForceBeginDate" integer,
    "IsForceBeginDowntimeDate" integer,
    "BeginDateOffset" bigint,
    "BeginDateUtc" bigint,
    "BeginDowntimeDateOffset" bigint,
    "BeginDowntimeDateUtc" bigint,
    "CreationDateOffset" bigint,
    "CreationDateUtc" bigint,
    "DueStartDateOffset" bigint,
    "DueStartDateUtc" bigint,
    "EndDateOffset" bigint,
    "EndDateUtc" bigint,
    "OldSyncWanted" integer,
    "SpentTimeSpan" bigint,
    "BackOfficeId" varchar,
    "ComponentCodeName" varchar,
    "HasSyncError" integer,
    "IsSended" integer,
    "SyncWanted" integer,
    "WOClosure" integer,
    "Id" varchar primary key not null,
    "Code" varchar,
    "Title" varchar,
    "Comment" varchar,
    "Report" varchar,
    "RefBody" varchar,
    "RefIssuer" varchar,
    "RefPriority" varchar,
    "RefState" varchar,
    "RefTechnology" varchar,
    "RefType" varchar,
    "RefAssetOperatingStatus" varchar,
    "RefComponentOperatingStatus" varchar,
    "AssetId" varchar,
    "AssetCode" varchar,
    "ComponentId" varchar,
    "ComponentCode" varchar,
    "CostCenterId" varchar,
    "CostCenterCode" varchar,
    "DefaultCostCenter" varchar,
    "CauseId" varchar,
    "EffectId" varchar,
    "RemedyId" varchar
);

create table "AppWorkRequest" (
    "BackOfficeId" varchar,
    "CreationDateOffset" bigint,
    "CreationDateUtc" bigint,
    "DueStartDateOffset" bigint,
    "DueStartDateUtc" bigint,
    "HasSyncError" integer,
    "SyncWanted" integer,
    "Id" varchar primary key not null,
    "Code" varchar,
    "Title" varchar,
    "Description" varchar,
    "Localisation" varchar,
    "RefBody" varchar,
    "RefWReqType" varchar,
    "RefType" varchar,
    "RefPriority" varchar,
    "RefRequester" varchar,
    "RefRecipient" varchar,
    "RefTechnology" varchar,
    "AssetId" varchar,
    "AssetCode" varchar,
    "RefAssetOperatingStatus" varchar,
    "ComponentId" varchar,
    "RefComponent" varchar,
    "RefComponentOperatingStatus" varchar,
    "CostCenterId" varchar,
    "RefCostCenter" varchar,
    "DefaultCostCenter" varchar,
    "WorkOrderCode" varchar,
    "IsSended" integer,
    "IncidentStartDate" bigint
);

create table "BackOfficeAsset" (
    "Id" varchar primary key not null,
    "Code" varchar,
    "Designation" varchar,
    "EntityType" varchar,
    "ParentId" varchar,
    "FamilyId" varchar,
    "BrandId" varchar,
    "ModelId" varchar,
    "CriticalityId" varchar,
    "StateId" varchar,
    "SerialNumber" varchar,
    "RefIdentifie" varchar,
    "IsSharedData" integer
);

create table "BackOfficeAssetBody" (
    "Id" varchar primary key not null,
    "AssetId" varchar,
    "BodyId" varchar
);

create table "BackOfficeAssetBrand" (
    "Id" varchar primary key not null,
    "Name" varchar
);

create table "BackOfficeAssetBrandBody" (
    "Id" varchar primary key not null,
    "AssetBrandId" varchar,
    "BodyId" varchar
);

create table "BackOfficeAssetCriticality" (
    "Id" varchar primary key not null,
    "Name" varchar,
    "Code" varchar,
    "Color" varchar,
    "PriorityId" varchar
);

create table "BackOfficeAssetCriticalityBody" (
    "Id" varchar primary key not null,
    "AssetCriticalityId" varchar,
    "BodyId" varchar
);

create table "BackOfficeAssetFamily" (
    "Id" varchar primary key not null,
    "Name" varchar,
    "Code" varchar
);

create table "BackOfficeAssetFamilyBody" (
    "Id" varchar primary key not null,
    "AssetFamilyId" varchar,
    "BodyId" varchar
);

create table "BackOfficeAssetFile" (
    "AssetId" varchar,
    "Name" varchar,
    "DownloadUrl" varchar,
    "IsDownloaded" integer,
    "Id" varchar primary key not null,
    "FileName" varchar
);

create table "BackOfficeAssetInterventionHistory" (
    "AssetId" varchar,
    "EndDateOffset" bigint,
    "EndDateUtc" bigint,
    "Id" varchar primary key not null,
    "Code" varchar,
    "Title" varchar,
    "StateId" varchar,
    "TypeId" varchar,
    "TechnologyId" varchar,
    "LastTechnicianId" varchar
);

create table "BackOfficeAssetInterventionInfo" (
    "AssetId" varchar,
    "LastSyncDateOffset" bigint,
    "LastSyncDateUtc" bigint,
    "LastWorkOrderEndDateOffset" bigint,
    "LastWorkOrderEndDateUtc" bigint,
    "NextWorkOrderDateOffset" bigint,
    "NextWorkOrderDateUtc" bigint,
    "Id" varchar primary key not null,
    "AssetStateId" varchar,
    "LastWorkOrderCode" varchar,
    "LastWorkOrderName" varchar,
    "LastWorkOrderTechnicianId" varchar,
    "LastWorkOrderWorkStateId" varchar,
    "LastWorkOrderWorkTypeId" varchar,
    "NextWorkOrderCode" varchar,
    "NextWorkOrderName" varchar,
    "NextWorkOrderWorkStateId" varchar,
    "NextWorkOrderWorkTypeId" varchar,
    unique ("AssetId")
);

create table "BackOfficeAssetMeasure" (
    "Id" varchar primary key not null,
    "AssetId" varchar,
    "BodyId" varchar,
    "MeasureId" varchar,
    "Name" varchar,
    "UnitId" varchar
);

create table "BackOfficeAssetMeasureInput" (
    "AssetId" varchar,
    "InputDateOffset" bigint,
    "InputDateUtc" bigint,
    "Id" varchar primary key not null,
    "MeasureId" varchar,
    "MeasureName" varchar,
    "Value" float
);

create table "BackOfficeAssetMeter" (
    "Id" varchar primary key not null,
    "AssetId" varchar,
    "Name" varchar,
    "UnitId" varchar,
    "IsAscending" integer,
    "IsDiffenrential" integer
);

create table "BackOfficeAssetMeterInput" (
    "AssetId" varchar,
    "InputDateOffset" bigint,
    "InputDateUtc" bigint,
    "Id" varchar primary key not null,
    "MeterId" varchar,
    "MeterName" varchar,
    "Value" float
);

create table "BackOfficeAssetModel" (
    "Id" varchar primary key not null,
    "Name" varchar,
    "BrandId" varchar
);

create table "BackOfficeAssetModelBody" (
    "Id" varchar primary key not null,
    "AssetModelId" varchar,
    "BodyId" varchar
);

create table "BackOfficeAssetState" (
    "Id" varchar primary key not null,
    "Name" varchar,
    "Servicing" integer
);

create table "BackOfficeAssetStateBody" (
    "Id" varchar primary key not null,
    "AssetStateId" varchar,
    "BodyId" varchar
);

create table "BackOfficeInventory" (
    "CreationDateOffset" bigint,
    "CreationDateUtc" bigint,
    "Id" varchar primary key not null,
    "Code" varchar,
    "Name" varchar,
    "RefState" varchar,
    "StoreName" varchar,
    "BodyId" varchar,
    "SharedData" integer
);

create table "BackOfficeInventoryPart" (
    "RefBackOfficeInventory" varchar,
    "ReadingDateOffset" bigint,
    "ReadingDateUtc" bigint,
    "Id" varchar primary key not null,
    "RefPart" varchar,
    "LocationName" varchar,
    "ReadingQuantity" float
);

create table "BackOfficeIssuer" (
    "Id" varchar primary key not null,
    "LastName" varchar,
    "FirstName" varchar
);

create table "BackOfficeIssuerBody" (
    "Id" varchar primary key not null,
    "RefIssuer" varchar,
    "RefBody" varchar
);

create table "BackOfficePart" (
    "Id" varchar primary key not null,
    "Code" varchar,
    "Name" varchar,
    "UnitId" varchar
);

create table "BackOfficePartBody" (
    "Id" varchar primary key not null,
    "RefPart" varchar,
    "RefBody" varchar
);

create table "BackOfficePartStock" (
    "Id" varchar primary key not null,
    "PartId" varchar,
    "StoreId" varchar,
    "StorageLocationId" varchar,
    "UnitId" varchar,
    "Vac" float,
    "StockManagement" integer
);

create table "BackOfficeRecipient" (
    "Id" varchar primary key not null,
    "Code" varchar,
    "FirstName" varchar,
    "LastName" varchar
);

create table "BackOfficeRecipientBody" (
    "Id" varchar primary key not null,
    "RefRecipient" varchar,
    "RefBody" varchar
);

create table "BackOfficeStorageLocation" (
    "Id" varchar primary key not null,
    "Code" varchar,
    "Name" varchar
);

create table "BackOfficeStore" (
    "Id" varchar primary key not null,
    "Code" varchar,
    "Name" varchar
);

create table "BackOfficeStoreBody" (
    "Id" varchar primary key not null,
    "StoreId" varchar,
    "RefBody" varchar
);

create table "BackOfficeTechnician" (
    "Id" varchar primary key not null,
    "Code" varchar,
    "FirstName" varchar,
    "LastName" varchar
);

create table "BackOfficeTechnicianBody" (
    "Id" varchar primary key not null,
    "RefTechnician" varchar,
    "RefBody" varchar
);

create table "BackOfficeUnit" (
    "Id" varchar primary key not null,
    "Code" varchar,
    "Name" varchar
);

create table "BackOfficeVersion" (
    "Id" varchar,
    "BackOfficeVersion" varchar,
    "BackOfficeDatabaseName" varchar,
    "BackOfficeDatabaseType" varchar,
    "BackOfficeDatabaseVersion" varchar
);

create table "BackOfficeWorkRequest" (
    "CreationDateOffset" bigint,
    "CreationDateUtc" bigint,
    "DueStartDateOffset" bigint,
    "DueStartDateUtc" bigint,
    "StateLabel" varchar,
    "WorkOrderRefState" varchar,
    "Id" varchar primary key not null,
    "Code" varchar,
    "Title" varchar,
    "Description" varchar,
    "Localisation" varchar,
    "RefBody" varchar,
    "RefWReqType" varchar,
    "RefType" varchar,
    "RefPriority" varchar,
    "RefRequester" varchar,
    "RefRecipient" varchar,
    "RefTechnology" varchar,
    "AssetId" varchar,
    "AssetCode" varchar,
    "RefAssetOperatingStatus" varchar,
    "ComponentId" varchar,
    "RefComponent" varchar,
    "RefComponentOperatingStatus" varchar,
    "CostCenterId" varchar,
    "RefCostCenter" varchar,
    "DefaultCostCenter" varchar,
    "WorkOrderCode" varchar,
    "IsSended" integer,
    "IncidentStartDate" bigint
);

create table "BackOfficeWorkingRequestType" (
    "Id" varchar primary key not null,
    "Code" varchar,
    "Name" varchar
);

create table "BackOfficeWorkingRequestTypeBody" (
    "Id" varchar primary key not null,
    "RefWorkingRequestType" varchar,
    "RefBody" varchar
);

create table "Body" (
    "Id" varchar primary key not null,
    "Name" varchar,
    "Principal" integer
);

create table "BodyAppWorkOrderState" (
    "Id" varchar primary key not null,
    "RefBody" varchar,
    "RefState" varchar
);

create table "BodyDefaultValue" (
    "Id" varchar primary key not null,
    "RefBody" varchar,
    "ValueType" varchar,
    "RefValue" varchar
);

create table "BodyOperatingStatus" (
    "Id" varchar primary key not null,
    "RefBody" varchar,
    "RefOperatingStatus" varchar
);

create table "BodyPriority" (
    "Id" varchar primary key not null,
    "RefBody" varchar,
    "RefPriority" varchar
);

create table "BodyRequester" (
    "Id" varchar primary key not null,
    "RefBody" varchar,
    "RefRequester" varchar
);

create table "BodyRightDocument" (
    "BodyId" varchar,
    "DocumentName" varchar,
    "Value" varchar,
    "Id" varchar primary key not null,
    unique ("BodyId", "DocumentName")
);

create table "BodyTechnology" (
    "Id" varchar primary key not null,
    "RefBody" varchar,
    "RefTechnology" varchar
);

create table "BodyWorkType" (
    "Id" varchar primary key not null,
    "RefBody" varchar,
    "RefWorkType" varchar
);

create table "Config" (
    "Choosed" integer,
    "Id" varchar primary key not null,
    "Name" varchar,
    "ConfigOrder" integer,
    "ProductName" integer,
    "ServerProtocol" varchar,
    "ServerHost" varchar,
    "ServerPort" integer,
    "PrefixWS" varchar,
    "Token" varchar,
    "UserId" varchar,
    "DefaultLanguage" varchar,
    "SocietyId" varchar,
    "WSAppMovementSuffix" varchar,
    "WSAssetBrandSuffix" varchar,
    "WSAssetCountSuffix" varchar,
    "WSAssetCriticalitySuffix" varchar,
    "WSAssetFamilyCauseSuffix" varchar,
    "WSAssetFamilyEffectSuffix" varchar,
    "WSAssetFamilyRemedySuffix" varchar,
    "WSAssetFamilySuffix" varchar,
    "WSAssetInterventionHistoryCountSuffix" varchar,
    "WSAssetInterventionHistorySuffix" varchar,
    "WSAssetInterventionInfoSuffix" varchar,
    "WSAssetModelSuffix" varchar,
    "WSAssetStateSuffix" varchar,
    "WSAssetSuffix" varchar,
    "WSAuthenticationRenewSuffix" varchar,
    "WSAuthenticationSuffix" varchar,
    "WSBackOfficeInfoSuffix" varchar,
    "WSBackOfficeInfoTimeSuffix" varchar,
    "WSBodyAppWorkOrderStateSuffix" varchar,
    "WSBodyCategorySuffix" varchar,
    "WSBodyCauseSuffix" varchar,
    "WSBodyCustomFieldSuffix" varchar,
    "WSBodyDefaultValueSuffix" varchar,
    "WSBodyEffectSuffix" varchar,
    "WSBodyOperatingStatusSuffix" varchar,
    "WSBodyPrioritySuffix" varchar,
    "WSBodyRemedySuffix" varchar,
    "WSBodyRequesterSuffix" varchar,
    "WSBodyRightsDocumentSuffix" varchar,
    "WSBodySuffix" varchar,
    "WSBodyTechnologySuffix" varchar,
    "WSBodyWorkTypeSuffix" varchar,
    "WSCategorySuffix" varchar,
    "WSCauseSuffix" varchar,
    "WSControlParamSuffix" varchar,
    "WSCustomFieldSuffix" varchar,
    "WSDisconnectSuffix" varchar,
    "WSEffectSuffix" varchar,
    "WSInventoryCountSuffix" varchar,
    "WSInventoryReportSuffix" varchar,
    "WSInventoryStateSuffix" varchar,
    "WSInventorySuffix" varchar,
    "WSIssuerSuffix" varchar,
    "WSJobTaskParameterSuffix" varchar,
    "WSLanguagesSuffix" varchar,
    "WSOperationgStatusSuffix" varchar,
    "WSPartCountSuffix" varchar,
    "WSPartSuffix" varchar,
    "WSPutMeterInputSuffix" varchar,
    "WSPutWorkOrderSuffix" varchar,
    "WSPutWorkRequestFileSuffix" varchar,
    "WSPutWorkRequestSuffix" varchar,
    "WSQuickActionSuffix" varchar,
    "WSRecipientSuffix" varchar,
    "WSRemedySuffix" varchar,
    "WSRequesterSuffix" varchar,
    "WSRightsSuffix" varchar,
    "WSSharedRightsDocumentSuffix" varchar,
    "WSStorageLocationCountSuffix" varchar,
    "WSStorageLocationSuffix" varchar,
    "WSStoreCountSuffix" varchar,
    "WSStoreSuffix" varchar,
    "WSTaskResponseSuffix" varchar,
    "WSTechnicianSuffix" varchar,
    "WSTranslationSuffix" varchar,
    "WSUnitSuffix" varchar,
    "WSUpdatePushTokenSuffix" varchar,
    "WSUserSuffix" varchar,
    "WSWorkOrderCountSuffix" varchar,
    "WSWorkOrderStateSuffix" varchar,
    "WSWorkOrderSuffix" varchar,
    "WSWorkPrioritySuffix" varchar,
    "WSWorkReportFileSuffix" varchar,
    "WSWorkReportSignatureSuffix" varchar,
    "WSWorkReportSuffix" varchar,
    "WSWorkRequestCountSuffix" varchar,
    "WSWorkRequestStateSuffix" varchar,
    "WSWorkRequestSuffix" varchar,
    "WSWorkRequestTitleSuffix" varchar,
    "WSWorkRequestToWorkOrderSuffix" varchar,
    "WSWorkStateSuffix" varchar,
    "WSWorkTechnoSuffix" varchar,
    "WSWorkTypeSuffix" varchar,
    "WSWorkingRequestTypeCountSuffix" varchar,
    "WSWorkingRequestTypeSuffix" varchar
);

create table "ControlParam" (
    "Id" varchar primary key not null,
    "Name" varchar,
    "StateId" varchar,
    "IsRequired" integer
);

create table "FederationConfiguration" (
    "Id" varchar primary key not null,
    "Authority" varchar,
    "ClientId" varchar,
    "FederationType" varchar
);

create table "FederationUrlsConfiguration" (
    "Id" varchar primary key not null,
    "Url" varchar,
    "FederationConfigurationId" varchar
);

create table "GMLog" (
    "AdditionalInfo" varchar(1024),
    "Id" varchar primary key not null,
    "LogDate" bigint,
    "Message" varchar(1024),
    "SubMessage" varchar(1024)
);

create table "InventoryReport" (
    "BeginDateOffset" bigint,
    "BeginDateUtc" bigint,
    "HasSyncError" integer,
    "Id" varchar primary key not null,
    "RefBackOfficeInventory" varchar,
    "RefState" varchar
);

create table "InventoryReportPart" (
    "RefInventoryReport" varchar,
    "ReadingDateOffset" bigint,
    "ReadingDateUtc" bigint,
    "Id" varchar primary key not null,
    "ReadingQuantity" float
);

create table "InventoryState" (
    "Id" varchar primary key not null,
    "Value" varchar
);

create table "JobTaskParameters" (
    "Id" varchar primary key not null,
    "WarnOnInvalidTask" integer,
    "WorkOrderStatesForWarn" varchar
);

create table "Language" (
    "Id" varchar primary key not null,
    "Value" varchar
);

create table "OidcConfiguration" (
    "Scope" varchar,
    "DisableEndPointValidation" integer,
    "FederationConfigurationId" varchar,
    "Connected" integer,
    "Id" varchar primary key not null
);

create table "OperatingStatus" (
    "Id" varchar primary key not null,
    "Value" varchar
);

create table "QuickAction" (
    "Id" varchar primary key not null,
    "Label" varchar,
    "Order" integer,
    "Screen" integer,
    "ActionOrigin" integer,
    "Visible" integer,
    "ReadOnly" integer,
    "VisiblePredicateFlat" varchar,
    "VisibleArgumentsFlat" varchar,
    "ReadOnlyPredicateFlat" varchar,
    "ReadOnlyArgumentsFlat" varchar
);

create table "Requester" (
    "Phone" varchar,
    "Id" varchar primary key not null,
    "FirstName" varchar,
    "LastName" varchar
);

create table "RightItem" (
    "Id" varchar primary key not null,
    "Visible" integer,
    "ReadOnly" integer
);

create table "SharedRightDocument" (
    "Id" varchar primary key not null,
    "DocumentName" varchar,
    "Value" varchar,
    unique ("DocumentName")
);

create table "SpentTimeServiceState" (
    "Begin" bigint,
    "Id" varchar primary key not null,
    "IsStarted" integer,
    "RefWO" varchar,
    "TypeName" varchar
);

create table "TaskResponse" (
    "Id" varchar primary key not null,
    "Label" varchar,
    "Value" integer,
    "Order" integer,
    "TaskType" integer
);

create table "Translation" (
    "Id" varchar primary key not null,
    "Value" varchar
);

create table "User" (
    "IsSupervisor" integer,
    "OnlyItsWorkOrder" integer,
    "RefRequester" varchar,
    "Id" varchar primary key not null,
    "FirstName" varchar,
    "LastName" varchar
);

create table "UserInWosLine" (
    "Id" varchar primary key not null,
    "RefUser" varchar,
    "RefWO" varchar
);

create table "WOAuthorizedState" (
    "Id" varchar primary key not null,
    "RefWO" varchar,
    "RefState" varchar
);

create table "WOFile" (
    "RefWO" varchar,
    "Name" varchar,
    "DownloadUrl" varchar,
    "IsDownloaded" integer,
    "Id" varchar primary key not null,
    "FileName" varchar
);

create table "WOJobTask" (
    "RefWO" varchar,
    "Id" varchar primary key not null,
    "Code" varchar,
    "Description" varchar
);

create table "WOJobTaskFile" (
    "RefWO" varchar,
    "RefJobTask" varchar,
    "Name" varchar,
    "DownloadUrl" varchar,
    "IsDownloaded" integer,
    "Id" varchar primary key not null,
    "FileName" varchar
);

create table "WOJobTaskTask" (
    "RefWO" varchar,
    "ReadingDateTimeOffset" bigint,
    "ReadingDateTimeUtc" bigint,
    "Id" varchar primary key not null,
    "Title" varchar,
    "Description" varchar,
    "Position" integer,
    "DisplayablePosition" varchar,
    "TaskType" integer,
    "JobId" varchar,
    "ChoiceValue" integer,
    "Comment" varchar,
    "Duration" integer,
    "MeasureId" varchar,
    "MeasureValue" float,
    "MeterId" varchar,
    "MeterValue" integer,
    "NotFeasible" integer
);

create table "WOMeter" (
    "LastUpdateOffset" bigint,
    "LastUpdateUtc" bigint,
    "RefWO" varchar,
    "Id" varchar primary key not null,
    "RefAsset" varchar,
    "RefMeter" varchar,
    "Label" varchar,
    "Value" float,
    "TotalValue" float,
    "Threshold" integer,
    "IsAscending" integer
);

create table "WOPart" (
    "RefWO" varchar,
    "DueQuantity" float,
    "RealQuantity" float,
    "Id" varchar primary key not null,
    "PartId" varchar,
    "Code" varchar,
    "StoreId" varchar,
    "UnitId" varchar,
    "Achieved" integer
);

create table "WORelatedFile" (
    "RefWO" varchar,
    "FileType" integer,
    "Name" varchar,
    "DownloadUrl" varchar,
    "IsDownloaded" integer,
    "Id" varchar primary key not null,
    "FileName" varchar
);

create table "WOSignature" (
    "RefWO" varchar,
    "Name" varchar,
    "DownloadUrl" varchar,
    "IsDownloaded" integer,
    "Id" varchar primary key not null,
    "FileName" varchar
);

create table "WOTask" (
    "RefWO" varchar,
    "Id" varchar primary key not null,
    "Code" varchar,
    "Value" varchar,
    "Order" integer,
    "State" integer
);

create table "WOTechnician" (
    "RefWO" varchar,
    "DueInterventionTime" float,
    "RealInterventionTime" float,
    "Id" varchar primary key not null,
    "RefTechnician" varchar,
    "Achieved" integer
);

create table "WRFile" (
    "RefWR" varchar,
    "CreationDateOffset" bigint,
    "CreationDateUtc" bigint,
    "Id" varchar primary key not null,
    "FileName" varchar
);

create table "WRJobTask" (
    "RefWR" varchar,
    "Id" varchar primary key not null,
    "Code" varchar,
    "Description" varchar
);

create table "WRJobTaskTask" (
    "RefWR" varchar,
    "ReadingDateTimeOffset" bigint,
    "ReadingDateTimeUtc" bigint,
    "Id" varchar primary key not null,
    "Title" varchar,
    "Description" varchar,
    "Position" integer,
    "DisplayablePosition" varchar,
    "TaskType" integer,
    "JobId" varchar,
    "ChoiceValue" integer,
    "Comment" varchar,
    "Duration" integer,
    "MeasureId" varchar,
    "MeasureValue" float,
    "MeterId" varchar,
    "MeterValue" integer,
    "NotFeasible" integer
);

create table "WRMeter" (
    "LastUpdateOffset" bigint,
    "LastUpdateUtc" bigint,
    "RefWR" varchar,
    "IsEdited" integer,
    "Id" varchar primary key not null,
    "RefAsset" varchar,
    "RefMeter" varchar,
    "Label" varchar,
    "Value" float,
    "TotalValue" float,
    "Threshold" integer,
    "IsAscending" integer
);

create table "WRNewPart" (
    "RefWR" varchar,
    "DifferenceQuantity" float,
    "Id" varchar primary key not null,
    "PartId" varchar,
    "Code" varchar,
    "StoreId" varchar,
    "UnitId" varchar,
    "Achieved" integer
);

create table "WRNewTechnician" (
    "RefWR" varchar,
    "InterventionTimeDifferenceQuantity" float,
    "Id" varchar primary key not null,
    "RefTechnician" varchar,
    "Achieved" integer
);

create table "WRNewWorkRequestRecipient" (
    "RefWR" varchar,
    "RefRecipient" varchar,
    "Id" varchar primary key not null
);

create table "WRPart" (
    "RefWR" varchar,
    "DifferenceQuantity" float,
    "Id" varchar primary key not null,
    "PartId" varchar,
    "Code" varchar,
    "StoreId" varchar,
    "UnitId" varchar,
    "Achieved" integer
);

create table "WRSignature" (
    "BOName" varchar,
    "IsSended" integer,
    "RefWO" varchar,
    "CreationDateOffset" bigint,
    "CreationDateUtc" bigint,
    "Id" varchar primary key not null,
    "FileName" varchar
);

create table "WRTask" (
    "RefWR" varchar,
    "Id" varchar primary key not null,
    "Code" varchar,
    "Value" varchar,
    "Order" integer,
    "State" integer
);

create table "WRTechnician" (
    "RefWR" varchar,
    "InterventionTimeDifferenceQuantity" float,
    "Id" varchar primary key not null,
    "RefTechnician" varchar,
    "Achieved" integer
);

create table "WReqBackOfficeFiles" (
    "RefWReq" varchar,
    "Name" varchar,
    "DownloadUrl" varchar,
    "IsDownloaded" integer,
    "Id" varchar primary key not null,
    "FileName" varchar
);

create table "WReqFile" (
    "RefWReq" varchar,
    "CreationDateOffset" bigint,
    "CreationDateUtc" bigint,
    "Id" varchar primary key not null,
    "FileName" varchar
);

create table "WorkOrder" (
    "DueStartDateOffset" bigint,
    "DueStartDateUtc" bigint,
    "Id" varchar primary key not null,
    "Code" varchar,
    "Title" varchar,
    "Comment" varchar,
    "RefState" varchar,
    "RefType" varchar,
    "RefPriority" varchar,
    "RefTechnology" varchar,
    "RefBody" varchar,
    "RefNode" varchar,
    "RefAsset" varchar,
    "RefAssetOperatingStatus" varchar,
    "AssetId" varchar,
    "AssetCode" varchar,
    "AssetPlaceName" varchar,
    "AssetTree" varchar,
    "AssetSafetyNotes" varchar,
    "RefComponent" varchar,
    "RefComponentOperatingStatus" varchar,
    "ComponentId" varchar,
    "ComponentCode" varchar,
    "ComponentName" varchar,
    "ComponentTree" varchar,
    "CostCenterId" varchar,
    "CostCenterCode" varchar,
    "IssuerFirstName" varchar,
    "IssuerLastName" varchar,
    "PreventiveMaintenanceName" varchar,
    "WorkRequestName" varchar,
    "HasBeenTerminated" integer
);

create table "WorkPriority" (
    "Archived" integer,
    "Priority" integer,
    "PriorityColor" integer,
    "Id" varchar primary key not null,
    "Value" varchar
);

create table "WorkReport" (
    "BeginDateOffset" bigint,
    "BeginDateUtc" bigint,
    "BeginDowntimeDateOffset" bigint,
    "BeginDowntimeDateUtc" bigint,
    "IsForceBeginDate" integer,
    "IsForceDowntimeBeginDate" integer,
    "Id" varchar primary key not null,
    "Code" varchar,
    "RefWo" varchar,
    "RefState" varchar,
    "RefType" varchar,
    "RefTechnology" varchar,
    "RefComponent" varchar,
    "ComponentId" varchar,
    "Report" varchar,
    "CauseId" varchar,
    "EffectId" varchar,
    "RemedyId" varchar,
    "WOClosure" integer,
    "SpentTimeSpan" bigint,
    "DowntimeTimeSpan" bigint,
    "SyncWanted" integer,
    "OldSyncWanted" integer,
    "HasSyncError" integer
);

create table "WorkRequestState" (
    "IsArchived" integer,
    "Id" varchar primary key not null,
    "Value" varchar
);

create table "WorkRequestTitle" (
    "Id" varchar primary key not null,
    "Value" varchar
);

create table "WorkState" (
    "IsArchived" integer,
    "WorkStateEquivalence" varchar,
    "Id" varchar primary key not null,
    "Value" varchar
);

create table "WorkTechno" (
    "IsAuthorized" integer,
    "Id" varchar primary key not null,
    "Value" varchar
);

create table "WorkType" (
    "IsAuthorized" integer,
    "Id" varchar primary key not null,
    "Value" varchar
);

