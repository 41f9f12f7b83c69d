/*
 * Settings contract holding user identity, language, proxy details, sync bookkeeping and list
 * filter state behind get/set properties. Sync bookkeeping comes in sets: a LastXSyncDate
 * timestamp, an XDailyCompleteSyncDone flag and a ResetLastXSyncDate method for asset, back-office
 * inventory, part, storage location, store, working request type, work order and work request.
 * Work order, work request and back-office inventory lists each keep their own search text and
 * toggle flags. ResetAllSyncDate and ClearAllSettings are the only broad operations; the interface
 * does not say how they relate to the individual resets.
 */
using CyveRo.Mobile.Core.Models;
using System;

namespace CyveRo.Mobile.Core.Helpers
{
    public interface IMainSettings
    {
        int AppVersion { get; set; }

        bool AssetDailyCompleteSyncDone { get; set; }

        bool BackOfficeInventoryDailyCompleteSyncDone { get; set; }

        string CurrentLang { get; set; }

        /// <summary>
        /// DefaultLang is get-only and typed as the Language model, whereas CurrentLang is a
        /// settable string, so a current language is stored by value and the default is read as an
        /// object.
        /// </summary>
        Language DefaultLang { get; }

        bool FirstBackOfficeInventorySyncDone { get; set; }

        bool FirstWorkOrderSyncDone { get; set; }

        bool FirstWorkRequestSyncDone { get; set; }

        bool IsSchedulerLogLineExtended { get; set; }

        /// <summary>
        /// Every LastXSyncDate property has a ResetLastXSyncDate method declared further down with
        /// the same X, and a matching XDailyCompleteSyncDone flag.
        /// </summary>
        DateTime LastAssetSyncDate { get; set; }

        DateTime LastBackOfficeInventorySyncDate { get; set; }

        DateTime LastPartSyncDate { get; set; }

        string LastSocietyLogOn { get; set; }

        DateTime LastStorageLocationSyncDate { get; set; }

        DateTime LastStoreSyncDate { get; set; }

        string LastUsedStore { get; set; }

        string LastUserId { get; set; }

        string LastUserLogOn { get; set; }

        DateTime LastWorkingRequestTypeSyncDate { get; set; }

        DateTime LastWorkOrderSyncDate { get; set; }

        DateTime LastWorkRequestSyncDate { get; set; }

        bool MustShowAfterUpgradeWarning { get; set; }

        bool NetworkInitialized { get; set; }

        bool PartDailyCompleteSyncDone { get; set; }

        /// <summary>
        /// Proxy connection details are split into host, password, port (an int) and user, with
        /// UseProxy as a separate boolean switch declared below.
        /// </summary>
        string ProxyHost { get; set; }

        string ProxyPass { get; set; }

        int ProxyPort { get; set; }

        string ProxyUser { get; set; }

        string PushToken { get; set; }

        string QuickActionOrigin { get; set; }

        /// <summary>
        /// ResetLastSyncTime is a settable DateTime property, not an operation like the
        /// ResetLast...SyncDate methods.
        /// </summary>
        DateTime ResetLastSyncTime { get; set; }

        bool StorageLocationDailyCompleteSyncDone { get; set; }

        bool StoreDailyCompleteSyncDone { get; set; }

        bool TranslationInitialized { get; set; }

        bool UseProxy { get; set; }

        bool UserConnected { get; set; }

        string UserId { get; set; }

        bool UserInitialized { get; set; }

        bool WorkingRequestTypeDailyCompleteSyncDone { get; set; }

        /// <summary>
        /// Each day limit is a nullable int with its own Enabled flag, so a limit can be switched
        /// off while still holding a day count, or switched on with no count set.
        /// </summary>
        int? WorkOrderAdvancedFilterGeneralLowerLimitDays { get; set; }

        bool WorkOrderAdvancedFilterGeneralLowerLimitEnabled { get; set; }

        int? WorkOrderAdvancedFilterGeneralUpperLimitDays { get; set; }

        bool WorkOrderAdvancedFilterGeneralUpperLimitEnabled { get; set; }

        bool WorkOrderDailyCompleteSyncDone { get; set; }

        bool WorkRequestDailyCompleteSyncDone { get; set; }

        bool WOsSearchFilterHighPriorityFirst { get; set; }

        bool WOsSearchFilterONCurrentUser { get; set; }

        bool WOsSearchFilterONErrorItems { get; set; }

        bool WOsSearchFilterONModifiedItems { get; set; }

        bool WOsSearchFilterONToSyncItems { get; set; }

        bool WOsSearchFilterONWithFilesItems { get; set; }

        string WOsSearchFilterText { get; set; }

        string BackOfficeInventoriesFilterText { get; set; }

        bool BackOfficeInventoriesSearchFilterONErrorItems { get; set; }

        bool BackOfficeInventoriesSearchFilterONToSyncItems { get; set; }

        /// <summary>
        /// One reset for all sync dates plus one per entity; nothing in the contract says the
        /// per-entity resets are called by ResetAllSyncDate.
        /// </summary>
        void ResetAllSyncDate();

        void ResetLastAssetSyncDate();

        void ResetLastBackOfficeInventorySyncDate();

        void ResetLastPartSyncDate();

        void ResetLastStorageLocationSyncDate();

        void ResetLastStoreSyncDate();

        void ResetLastWorkingRequestTypeSyncDate();

        void ResetLastWorkOrderSyncDate();

        void ResetLastWorkRequestSyncDate();

        /// <summary>
        /// Work request list filters mirror the work order ones except that they have no
        /// high-priority-first and no modified-items flags.
        /// </summary>
        bool WReqsSearchFilterONCurrentUser { get; set; }

        bool WReqsSearchFilterONErrorItems { get; set; }

        bool WReqsSearchFilterONToSyncItems { get; set; }

        bool WReqsSearchFilterONWithFilesItems { get; set; }

        string WReqsSearchFilterText { get; set; }

        /// <summary>
        /// Broadest clearing operation, with no arguments and no return value.
        /// </summary>
        void ClearAllSettings();
    }
}
