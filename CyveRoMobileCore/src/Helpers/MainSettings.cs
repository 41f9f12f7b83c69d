/*
 * Persists the app's user, language, proxy, sync-state and list-filter settings in a key-value
 * ISettings store, and exposes each one as a typed property with an in-memory cache. The store
 * comes from the injected ISettingsFactory the first time AppSettings is read, and the same store
 * is used for the rest of the instance's life. Each getter reads its key, falling back to a fixed
 * default, only while its private backing field is empty. Each setter writes the key and then
 * empties that field, so the next get reads the store again. ClearAllSettings and ResetAllSyncDate
 * find fields, methods and properties by naming pattern through reflection, so those names decide
 * what each reset reaches.
 */
namespace CyveRo.Mobile.Core.Helpers
{
    using DMA.Common.Enums;
    using Interfaces;
    using Models;
    using Plugin.Settings.Abstractions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Every field whose name starts with an underscore holds one cached value. Null, or an empty
    /// string for text values, means the value has not been read yet or was invalidated by a write.
    /// ClearAllSettings relies on that prefix to find every cache it must reset.
    /// </summary>
    public class MainSettings : IMainSettings
    {
        /// <summary>
        /// Source of the ISettings store. It is called only through GetAppSettings, on the first
        /// read of AppSettings that finds no cached store. Its name has no leading underscore, so
        /// ClearAllSettings never nulls it.
        /// </summary>
        private readonly ISettingsFactory settingsFactory;

        /// <summary>
        /// Cached store instance. ClearAllSettings skips this field by name, so the cleared store
        /// object stays in use instead of being fetched again from the factory.
        /// </summary>
        private ISettings _AppSettings;
        /// <summary>
        /// Each nullable field from here on caches one property, and null means the next get goes
        /// to the store. String caches use null or empty for the same purpose, because their
        /// getters test with IsNullOrEmpty.
        /// </summary>
        private int? _AppVersion;
        private bool? _AssetDailyCompleteSyncDone;
        private string _BackOfficeInventoriesFilterText;
        private bool? _BackOfficeInventoriesSearchFilterONErrorItems;
        private bool? _BackOfficeInventoriesSearchFilterONToSyncItems;
        private bool? _BackOfficeInventoryDailyCompleteSyncDone;
        private string _CurrentLang;
        private bool? _FirstBackOfficeInventorySyncDone;
        private bool? _FirstWorkRequestSyncDone;
        private bool? _FirstWOSyncDone;
        private bool? _IsSchedulerLogLineExtended;
        private DateTime? _LastAssetSyncDate;
        private DateTime? _LastBackOfficeInventorySyncDate;
        private DateTime? _LastPartSyncDate;
        private string _LastSocietyLogOn;
        private DateTime? _LastStorageLocationSyncDate;
        private DateTime? _LastStoreSyncDate;
        private string _LastUsedStore;
        private string _LastUserId;
        private string _LastUserLogin;
        private DateTime? _LastWorkingRequestTypeSyncDate;
        private DateTime? _LastWorkOrderSyncDate;
        private DateTime? _LastWorkRequestSyncDate;
        private bool? _MustShowAfterUpgradeWarning;
        private bool? _NetworkInitialized;
        private bool? _PartDailyCompleteSyncDone;
        private string _ProxyHost;
        private string _ProxyPass;
        private int? _ProxyPort;
        private string _ProxyUser;
        private string _PushToken;
        private string _QuickActionOrigin;
        private DateTime? _ResetLastSyncTime;
        private bool? _storageLocationDailyCompleteSyncDone;
        private bool? _storeDailyCompleteSyncDone;
        private bool? _TransInit;
        private bool? _UseProxy;
        private bool? _UserConnected;
        private string _UserId;
        private bool? _UserInitialized;
        private bool? _workingRequestTypeDailyCompleteSyncDone;
        /// <summary>
        /// The two day-limit caches are overwritten on every get from the store's current state, so
        /// between reads they never keep a value the store no longer has.
        /// </summary>
        private int? _WorkOrderAdvancedFilterGeneralLowerLimitDays;
        private bool? _WorkOrderAdvancedFilterGeneralLowerLimitEnabled;
        private int? _WorkOrderAdvancedFilterGeneralUpperLimitDays;
        private bool? _WorkOrderAdvancedFilterGeneralUpperLimitEnabled;
        private bool? _WorkOrderDailyCompleteSyncDone;
        private bool? _WorkRequestDailyCompleteSyncDone;
        private bool? _WOsSearchFilterHighPriorityFirst;
        private bool? _WOsSearchFilterONCurrentUser;
        private bool? _WOsSearchFilterONErrorItems;
        private bool? _WOsSearchFilterONModifiedItems;
        private bool? _WOsSearchFilterONToSyncItems;
        private bool? _WOsSearchFilterONWithFilesItems;
        private string _WOsSearchFilterText;
        private bool? _WReqsSearchFilterONCurrentUser;
        private bool? _WReqsSearchFilterONErrorItems;
        private bool? _WReqsSearchFilterONToSyncItems;
        private bool? _WReqsSearchFilterONWithFilesItems;
        private string _WReqsSearchFilterText;
        /// <summary>
        /// These key strings are the names under which values persist. Changing a string's value
        /// makes an existing store look as if that setting was never saved, and the getter then
        /// returns its default.
        /// </summary>
        private const string appVersionCode = "appVersion";
        private const string assetDailyCompleteSyncDoneCode = "assetDailyCompleteSyncDoneCode";
        private const string backOfficeFilesCode = "backOfficeFiles";
        private const string backOfficeInventoriesFilterTextCode = "backOfficeInventoriesFilterTextCode";
        private const string backOfficeInventoriesSearchFilterONErrorItemsCode = "backOfficeInventoriesSearchFilterONErrorItemsCode";
        private const string backOfficeInventoriesSearchFilterONToSyncItemsCode = "backOfficeInventoriesSearchFilterONToSyncItemsCode";
        private const string backOfficeInventoryDailyCompleteSyncDoneCode = "backOfficeInventoryDailyCompleteSyncDoneCode";
        private const string currentLangCode = "currentLang";
        private const bool DefaultProxyUsed = false;
        private const bool DefaultTransInit = false;
        private const string firstBackOfficeInventorySyncDoneCode = "firstBackOfficeInventorySyncDoneCode";
        private const string firstWorkRequestSyncDoneCode = "firstWorkRequestSyncDoneCode";
        private const string firstWOSyncDoneCode = "firstWOSyncDoneCode";
        private const string isSchedulerLogLineExtended = "IsSchedulerLogLineExtended";
        /// <summary>
        /// Used both as CurrentLang's fallback and as the Id of DefaultLang, so the two agree when
        /// no language has been saved.
        /// </summary>
        private const string LangDefault = "en-US";
        private const string lastAssetSyncDateCode = "lastAssetSyncDateCodeCode";
        private const string lastBackOfficeInventorySyncDateCode = "lastBackOfficeInventorySyncDateCode";
        private const string lastPartSyncDateCode = "lastPartSyncDateCode";
        private const string lastSocietyLoginCode = "lastSocietyLoginCode";
        private const string lastStorageLocationSyncDateCode = "lastStorageLocationSyncDateCode";
        private const string lastStoreSyncDateCode = "lastStoreSyncDateCode";
        private const string lastUsedStoreCode = "lastUsedStore";
        private const string lastUserIdCode = "lastUserId";
        private const string lastUserLoginCode = "lastUserLogin";
        private const string lastWorkingRequestTypeSyncDateCode = "lastWorkingRequestTypeSyncDateCode";
        private const string lastWorkOrderSyncDateCode = "lastWorkOrderSyncDate";
        private const string lastWorkRequestSyncDateCode = "lastWorkRequestSyncDateCode";
        private const string mustShowAfterUpgradeWarningCode = "mustShowAfterUpgradeWarning";
        private const string networkInitializedCode = "networkInitializedCode";
        private const string partDailyCompleteSyncDoneCode = "partDailyCompleteSyncDoneCode";
        private const string proxyHostCode = "proxyHost";
        private const string proxyPassCode = "proxyPass";
        private const string proxyPortCode = "proxyPort";
        private const string proxyUserCode = "proxyUser";
        private const string pushTokenCode = "pushTokenCode";
        private const string quickActionOriginCode = "quickActionOriginCode";
        private const string resetLastSyncTimeCode = "resetLastSyncTime";
        /// <summary>
        /// Fallback for ProxyPort only; no other property uses it.
        /// </summary>
        private const int ServerPortDefault = 80;
        /// <summary>
        /// Fallbacks for text, flag and integer keys that are missing. The day-limit getters pass
        /// SettingsDefaultInt only after Contains has found the key, so a missing limit reads as
        /// null and not as 0.
        /// </summary>
        private const string SettingsDefault = "";
        private const bool SettingsDefaultBool = false;
        private const int SettingsDefaultInt = 0;
        private const string storageLocationDailyCompleteSyncDoneCode = "storageLocationDailyCompleteSyncDoneCode";
        private const string storeDailyCompleteSyncDoneCode = "StoreDailyCompleteSyncDoneCode";
        private const string transInitCode = "transInit";
        private const string useProxyCode = "useProxy";
        private const string userConnectedCode = "userConnectedCode";
        private const string userIdCode = "userId";
        private const string userInitializedCode = "userInitializedCode";
        private const string workingRequestTypeDailyCompleteSyncDoneCode = "workingRequestTypeDailyCompleteSyncDoneCode";
        private const string WorkOrderAdvancedFilterGeneralLowerLimitDaysCode = "WorkOrderAdvancedFilterGeneralLowerLimitDays";
        private const string WorkOrderAdvancedFilterGeneralLowerLimitEnabledCode = "WorkOrderAdvancedFilterGeneralLowerLimitEnabled";
        private const string WorkOrderAdvancedFilterGeneralUpperLimitDaysCode = "WorkOrderAdvancedFilterGeneralUpperLimitDays";
        private const string WorkOrderAdvancedFilterGeneralUpperLimitEnabledCode = "WorkOrderAdvancedFilterGeneralUpperLimitEnabled";
        private const string workOrderDailyCompleteSyncDoneCode = "workOrderDailyCompleteSyncDoneCode";
        private const string workRequestDailyCompleteSyncDoneCode = "workRequestDailyCompleteSyncDoneCode";
        private const string wosSearchFilterHighPriorityFirst = "wosSearchFilterHighPriorityFirst";
        private const string wosSearchFilterONCurrentUserCode = "wosSearchFilterONCurrentUser";
        private const string wosSearchFilterONErrorItems = "wosSearchFilterONErrorItems";
        private const string wosSearchFilterONModifiedItems = "wosSearchFilterONModifiedItems";
        private const string wosSearchFilterONToSyncItems = "wosSearchFilterONToSyncItems";
        private const string wosSearchFilterONWithFilesItems = "wosSearchFilterONWithFilesItems";
        private const string wosSearchFilterText = "wosSearchFilterText";
        private const string wreqsSearchFilterONCurrentUser = "wreqsSearchFilterONCurrentUser";
        private const string wreqsSearchFilterONErrorItems = "wreqsSearchFilterONErrorItems";
        private const string wreqsSearchFilterONToSyncItems = "wreqsSearchFilterONToSyncItems";
        private const string wreqsSearchFilterONWithFilesItems = "wreqsSearchFilterONWithFilesItems";
        private const string wreqsSearchFilterText = "wreqsSearchFilterText";
        /// <summary>
        /// Assigned in the constructor, because a DateTime cannot be a C# constant. Every
        /// Last…SyncDate getter returns it when its key is missing, which includes the state right
        /// after the matching ResetLast…SyncDate call.
        /// </summary>
        private DateTime SettingsDefaultDateTime;
        /// <summary>
        /// Fallback for ResetLastSyncTime. It is fixed when the instance is constructed, so an
        /// instance that is still alive after midnight keeps the earlier day's value.
        /// </summary>
        private DateTime SettingsDefaultResetLastSyncTime;

        /// <summary>
        /// Computes the two date defaults and stores the factory. It does not touch the store,
        /// which is first fetched when a property or method goes through AppSettings.
        /// </summary>
        public MainSettings(ISettingsFactory settingsFactory)
        {
            SettingsDefaultDateTime = DateTime.MinValue.ToUniversalTime();
            // Builds 05:00 on today's local date with the machine's current UTC offset, then
            // converts it to UTC. With an offset of +02:00 the default is 03:00 UTC on that day;
            // with -05:00 it is 10:00 UTC.
            SettingsDefaultResetLastSyncTime = new DateTimeOffset(DateTime.Today.Year, DateTime.Today.Month,
                DateTime.Today.Day, 5, 0, 0, DateTimeOffset.Now.Offset).UtcDateTime;
            this.settingsFactory = settingsFactory;
        }

        /// <summary>
        /// Returns -1 when the store has no appVersion key, so a missing version can be told apart
        /// from any version that was stored, unless -1 itself was stored.
        /// </summary>
        public int AppVersion
        {
            get
            {
                if (!_AppVersion.HasValue)
                {
                    _AppVersion = AppSettings.GetValueOrDefault(appVersionCode, -1);
                }
                return _AppVersion.Value;
            }
            set
            {
                // The cache is emptied rather than set to value, so the next get returns what the
                // store actually holds. When AddOrUpdateValue returns false, the cache is left as
                // it was.
                if (AppSettings.AddOrUpdateValue(appVersionCode, value))
                {
                    _AppVersion = null;
                }
            }
        }

        /// <summary>
        /// Like every flag ending in DailyCompleteSyncDone, this defaults to false.
        /// ResetAllSyncDate finds it by that suffix and its bool type and writes false through this
        /// setter.
        /// </summary>
        public bool AssetDailyCompleteSyncDone
        {
            get
            {
                if (!_AssetDailyCompleteSyncDone.HasValue)
                    _AssetDailyCompleteSyncDone =
                        AppSettings.GetValueOrDefault(assetDailyCompleteSyncDoneCode, SettingsDefaultBool);
                return _AssetDailyCompleteSyncDone.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(assetDailyCompleteSyncDoneCode, value))
                    _AssetDailyCompleteSyncDone = null;
            }
        }

        /// <summary>
        /// Same read-through and clear-on-write pattern as AssetDailyCompleteSyncDone, under its
        /// own key. If the property were renamed so that it no longer ends in
        /// DailyCompleteSyncDone, ResetAllSyncDate would stop resetting it.
        /// </summary>
        public bool BackOfficeInventoryDailyCompleteSyncDone
        {
            get
            {
                if (!_BackOfficeInventoryDailyCompleteSyncDone.HasValue)
                    _BackOfficeInventoryDailyCompleteSyncDone =
                        AppSettings.GetValueOrDefault(backOfficeInventoryDailyCompleteSyncDoneCode,
                            SettingsDefaultBool);
                return _BackOfficeInventoryDailyCompleteSyncDone.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(backOfficeInventoryDailyCompleteSyncDoneCode, value))
                    _BackOfficeInventoryDailyCompleteSyncDone = null;
            }
        }

        /// <summary>
        /// Falls back to en-US when no language is stored. Because the cache is tested with
        /// IsNullOrEmpty, a stored empty string is never kept in the cache, and every get then
        /// rereads the store.
        /// </summary>
        public string CurrentLang
        {
            get
            {
                if (string.IsNullOrEmpty(_CurrentLang))
                {
                    _CurrentLang = AppSettings.GetValueOrDefault(currentLangCode, LangDefault);
                }
                return _CurrentLang;
            }
            set
            {
                // After a successful write the cache becomes an empty string rather than null; the
                // getter treats both the same and rereads the store.
                if (AppSettings.AddOrUpdateValue(currentLangCode, value))
                {
                    _CurrentLang = string.Empty;
                }
            }
        }

        /// <summary>
        /// Builds a new Language on each call, with Id en-US and value English. It neither reads
        /// nor writes the store and ignores whatever CurrentLang holds.
        /// </summary>
        public Language DefaultLang
        {
            get
            {
                return new Language() { Id = LangDefault, Value = "English" };
            }
        }

        /// <summary>
        /// Defaults to false. Unlike the DailyCompleteSyncDone flags, ResetAllSyncDate leaves it
        /// alone; only this setter or ClearAllSettings changes it.
        /// </summary>
        public bool FirstBackOfficeInventorySyncDone
        {
            get
            {
                if (!_FirstBackOfficeInventorySyncDone.HasValue)
                    _FirstBackOfficeInventorySyncDone =
                        AppSettings.GetValueOrDefault(firstBackOfficeInventorySyncDoneCode, SettingsDefaultBool);
                return _FirstBackOfficeInventorySyncDone.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(firstBackOfficeInventorySyncDoneCode, value))
                    _FirstBackOfficeInventorySyncDone = null;
            }
        }

        /// <summary>
        /// The property has the long name, while its field and its key use the WO form. The key
        /// string firstWOSyncDoneCode is what persists, so renaming the property does not affect
        /// stored data.
        /// </summary>
        public bool FirstWorkOrderSyncDone
        {
            get
            {
                if (!_FirstWOSyncDone.HasValue)
                    _FirstWOSyncDone = AppSettings.GetValueOrDefault(firstWOSyncDoneCode, SettingsDefaultBool);
                return _FirstWOSyncDone.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(firstWOSyncDoneCode, value))
                    _FirstWOSyncDone = null;
            }
        }

        /// <summary>
        /// Defaults to false until a caller stores true. Neither ResetAllSyncDate nor any
        /// ResetLast…SyncDate method changes it.
        /// </summary>
        public bool FirstWorkRequestSyncDone
        {
            get
            {
                if (!_FirstWorkRequestSyncDone.HasValue)
                    _FirstWorkRequestSyncDone = AppSettings.GetValueOrDefault(firstWorkRequestSyncDoneCode,
                        SettingsDefaultBool);
                return _FirstWorkRequestSyncDone.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(firstWorkRequestSyncDoneCode, value))
                    _FirstWorkRequestSyncDone = null;
            }
        }

        /// <summary>
        /// The key string shares the property's name. The flag defaults to false when the key is
        /// missing.
        /// </summary>
        public bool IsSchedulerLogLineExtended
        {
            get
            {
                if (!_IsSchedulerLogLineExtended.HasValue)
                    _IsSchedulerLogLineExtended =
                        AppSettings.GetValueOrDefault(isSchedulerLogLineExtended, SettingsDefaultBool);
                return _IsSchedulerLogLineExtended.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(isSchedulerLogLineExtended, value))
                    _IsSchedulerLogLineExtended = null;
            }
        }

        /// <summary>
        /// Returns SettingsDefaultDateTime when the key is missing, which is also the state after
        /// ResetLastAssetSyncDate. This class passes the setter's value to the store unchanged.
        /// </summary>
        public DateTime LastAssetSyncDate
        {
            get
            {
                if (!_LastAssetSyncDate.HasValue)
                    _LastAssetSyncDate =
                        AppSettings.GetValueOrDefault(lastAssetSyncDateCode, SettingsDefaultDateTime);
                return _LastAssetSyncDate.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(lastAssetSyncDateCode, value))
                    _LastAssetSyncDate = null;
            }
        }

        /// <summary>
        /// Cleared by ResetLastBackOfficeInventorySyncDate, which ResetAllSyncDate reaches through
        /// its method-name pattern.
        /// </summary>
        public DateTime LastBackOfficeInventorySyncDate
        {
            get
            {
                if (!_LastBackOfficeInventorySyncDate.HasValue)
                    _LastBackOfficeInventorySyncDate = AppSettings.GetValueOrDefault(
                        lastBackOfficeInventorySyncDateCode, SettingsDefaultDateTime);
                return _LastBackOfficeInventorySyncDate.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(lastBackOfficeInventorySyncDateCode, value))
                    _LastBackOfficeInventorySyncDate = null;
            }
        }

        /// <summary>
        /// Cleared by ResetLastPartSyncDate. A new Last…SyncDate property needs a matching public
        /// ResetLast…SyncDate method before ResetAllSyncDate can include it.
        /// </summary>
        public DateTime LastPartSyncDate
        {
            get
            {
                if (!_LastPartSyncDate.HasValue)
                    _LastPartSyncDate =
                        AppSettings.GetValueOrDefault(lastPartSyncDateCode, SettingsDefaultDateTime);
                return _LastPartSyncDate.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(lastPartSyncDateCode, value))
                    _LastPartSyncDate = null;
            }
        }

        /// <summary>
        /// Stored under the lastSocietyLoginCode key and defaults to an empty string. An empty
        /// result is never held in the cache, so reads keep going to the store until a non-empty
        /// value exists.
        /// </summary>
        public string LastSocietyLogOn
        {
            get
            {
                if (string.IsNullOrEmpty(_LastSocietyLogOn)) _LastSocietyLogOn = AppSettings.GetValueOrDefault(lastSocietyLoginCode, SettingsDefault);
                return _LastSocietyLogOn;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(lastSocietyLoginCode, value))
                    _LastSocietyLogOn = string.Empty;
            }
        }

        /// <summary>
        /// Returns SettingsDefaultDateTime until a date is written.
        /// ResetLastStorageLocationSyncDate removes the key and brings it back to that default.
        /// </summary>
        public DateTime LastStorageLocationSyncDate
        {
            get
            {
                if (!_LastStorageLocationSyncDate.HasValue)
                    _LastStorageLocationSyncDate = AppSettings.GetValueOrDefault(lastStorageLocationSyncDateCode,
                        SettingsDefaultDateTime);
                return _LastStorageLocationSyncDate.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(lastStorageLocationSyncDateCode, value))
                    _LastStorageLocationSyncDate = null;
            }
        }

        /// <summary>
        /// Same pattern as the other sync dates, under lastStoreSyncDateCode.
        /// ResetLastStoreSyncDate removes that key.
        /// </summary>
        public DateTime LastStoreSyncDate
        {
            get
            {
                if (!_LastStoreSyncDate.HasValue)
                    _LastStoreSyncDate =
                        AppSettings.GetValueOrDefault(lastStoreSyncDateCode, SettingsDefaultDateTime);
                return _LastStoreSyncDate.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(lastStoreSyncDateCode, value))
                    _LastStoreSyncDate = null;
            }
        }

        /// <summary>
        /// Empty string when nothing has been remembered. The setter's empty-string cache reset
        /// forces a reread on the next get.
        /// </summary>
        public string LastUsedStore
        {
            get
            {
                if (string.IsNullOrEmpty(_LastUsedStore))
                {
                    _LastUsedStore = AppSettings.GetValueOrDefault(lastUsedStoreCode, SettingsDefault);
                }
                return _LastUsedStore;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(lastUsedStoreCode, value))
                {
                    _LastUsedStore = string.Empty;
                }
            }
        }

        /// <summary>
        /// LastUserId and UserId are stored under separate keys, lastUserId and userId, so writing
        /// one never changes the other.
        /// </summary>
        public string LastUserId
        {
            get
            {
                if (string.IsNullOrEmpty(_LastUserId)) _LastUserId = AppSettings.GetValueOrDefault(lastUserIdCode, SettingsDefault);
                return _LastUserId;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(lastUserIdCode, value))
                    _LastUserId = string.Empty;
            }
        }

        /// <summary>
        /// The property says LogOn while the field and key say Login. Callers use the property
        /// name; the store only sees the lastUserLogin key.
        /// </summary>
        public string LastUserLogOn
        {
            get
            {
                if (string.IsNullOrEmpty(_LastUserLogin)) _LastUserLogin = AppSettings.GetValueOrDefault(lastUserLoginCode, SettingsDefault);
                return _LastUserLogin;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(lastUserLoginCode, value))
                    _LastUserLogin = string.Empty;
            }
        }

        /// <summary>
        /// Defaults to SettingsDefaultDateTime. ResetLastWorkingRequestTypeSyncDate removes its
        /// key.
        /// </summary>
        public DateTime LastWorkingRequestTypeSyncDate
        {
            get
            {
                if (!_LastWorkingRequestTypeSyncDate.HasValue)
                    _LastWorkingRequestTypeSyncDate = AppSettings.GetValueOrDefault(lastWorkingRequestTypeSyncDateCode,
                        SettingsDefaultDateTime);
                return _LastWorkingRequestTypeSyncDate.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(lastWorkingRequestTypeSyncDateCode, value))
                    _LastWorkingRequestTypeSyncDate = null;
            }
        }

        /// <summary>
        /// The key string is lastWorkOrderSyncDate, without a Code suffix, unlike most other date
        /// keys. Only the string's value matters to the store.
        /// </summary>
        public DateTime LastWorkOrderSyncDate
        {
            get
            {
                if (!_LastWorkOrderSyncDate.HasValue)
                    _LastWorkOrderSyncDate = AppSettings.GetValueOrDefault(lastWorkOrderSyncDateCode, SettingsDefaultDateTime);
                return _LastWorkOrderSyncDate.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(lastWorkOrderSyncDateCode, value))
                    _LastWorkOrderSyncDate = null;
            }
        }

        /// <summary>
        /// Defaults to SettingsDefaultDateTime until written. ResetLastWorkRequestSyncDate and
        /// ResetAllSyncDate clear it.
        /// </summary>
        public DateTime LastWorkRequestSyncDate
        {
            get
            {
                if (!_LastWorkRequestSyncDate.HasValue)
                    _LastWorkRequestSyncDate = AppSettings.GetValueOrDefault(lastWorkRequestSyncDateCode, SettingsDefaultDateTime);
                return _LastWorkRequestSyncDate.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(lastWorkRequestSyncDateCode, value))
                    _LastWorkRequestSyncDate = null;
            }
        }

        /// <summary>
        /// Defaults to false. The setter is the only way this class turns it on or off; no reset
        /// method here names it.
        /// </summary>
        public bool MustShowAfterUpgradeWarning
        {
            get
            {
                if (!_MustShowAfterUpgradeWarning.HasValue)
                    _MustShowAfterUpgradeWarning =
                        AppSettings.GetValueOrDefault(mustShowAfterUpgradeWarningCode, SettingsDefaultBool);
                return _MustShowAfterUpgradeWarning.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(mustShowAfterUpgradeWarningCode, value))
                    _MustShowAfterUpgradeWarning = null;
            }
        }

        /// <summary>
        /// Defaults to false. Only this setter and ClearAllSettings change it.
        /// </summary>
        public bool NetworkInitialized
        {
            get
            {
                if (!_NetworkInitialized.HasValue)
                    _NetworkInitialized =
                        AppSettings.GetValueOrDefault(networkInitializedCode, SettingsDefaultBool);
                return _NetworkInitialized.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(networkInitializedCode, value))
                    _NetworkInitialized = null;
            }
        }

        /// <summary>
        /// Part counterpart of the other daily flags. ResetAllSyncDate sets it back to false.
        /// </summary>
        public bool PartDailyCompleteSyncDone
        {
            get
            {
                if (!_PartDailyCompleteSyncDone.HasValue)
                    _PartDailyCompleteSyncDone =
                        AppSettings.GetValueOrDefault(partDailyCompleteSyncDoneCode, SettingsDefaultBool);
                return _PartDailyCompleteSyncDone.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(partDailyCompleteSyncDoneCode, value))
                    _PartDailyCompleteSyncDone = null;
            }
        }

        /// <summary>
        /// The proxy values are five independent keys, and this class does not tie them together;
        /// UseProxy can be true while the host is empty.
        /// </summary>
        public string ProxyHost
        {
            get
            {
                if (string.IsNullOrEmpty(_ProxyHost))
                {
                    _ProxyHost = AppSettings.GetValueOrDefault(proxyHostCode, SettingsDefault);
                }
                return _ProxyHost;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(proxyHostCode, value))
                {
                    _ProxyHost = string.Empty;
                }
            }
        }

        /// <summary>
        /// Defaults to an empty string. It is cached in memory after the first non-empty read, like
        /// the other text settings.
        /// </summary>
        public string ProxyPass
        {
            get
            {
                if (string.IsNullOrEmpty(_ProxyPass))
                {
                    _ProxyPass = AppSettings.GetValueOrDefault(proxyPassCode, SettingsDefault);
                }
                return _ProxyPass;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(proxyPassCode, value))
                {
                    _ProxyPass = string.Empty;
                }
            }
        }

        /// <summary>
        /// An unset port reads as 80 through ServerPortDefault, not as 0 through
        /// SettingsDefaultInt.
        /// </summary>
        public int ProxyPort
        {
            get
            {
                if (!_ProxyPort.HasValue) _ProxyPort = AppSettings.GetValueOrDefault(proxyPortCode, ServerPortDefault);
                return _ProxyPort.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(proxyPortCode, value))
                {
                    _ProxyPort = null;
                }
            }
        }

        public string ProxyUser
        {
            get
            {
                if (string.IsNullOrEmpty(_ProxyUser))
                {
                    _ProxyUser = AppSettings.GetValueOrDefault(proxyUserCode, SettingsDefault);
                }
                return _ProxyUser;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(proxyUserCode, value))
                {
                    _ProxyUser = string.Empty;
                }
            }
        }

        /// <summary>
        /// Empty until a token is stored. Because empty values are not cached, each get before that
        /// reads the store.
        /// </summary>
        public string PushToken
        {
            get
            {
                if (string.IsNullOrEmpty(_PushToken)) _PushToken = AppSettings.GetValueOrDefault(pushTokenCode, SettingsDefault);
                return _PushToken;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(pushTokenCode, value))
                    _PushToken = string.Empty;
            }
        }

        /// <summary>
        /// Holds the origin as text. When the key is missing, the default is the name that
        /// AppQuickActionOrigin.None.ToString() produces. The setter stores any string it is given,
        /// and this class never parses it back.
        /// </summary>
        public string QuickActionOrigin
        {
            get
            {
                if (string.IsNullOrEmpty(_QuickActionOrigin))
                    _QuickActionOrigin = AppSettings.GetValueOrDefault(quickActionOriginCode,
                        AppQuickActionOrigin.None.ToString());
                return _QuickActionOrigin;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(quickActionOriginCode, value))
                    _QuickActionOrigin = string.Empty;
            }
        }

        /// <summary>
        /// ResetAllSyncDate does not touch this value. It is a property, not a method, and its
        /// accessor name get_ResetLastSyncTime does not match that method's pattern.
        /// </summary>
        public DateTime ResetLastSyncTime
        {
            get
            {
                if (!_ResetLastSyncTime.HasValue)
                    _ResetLastSyncTime = AppSettings.GetValueOrDefault(resetLastSyncTimeCode,
                        SettingsDefaultResetLastSyncTime);
                return _ResetLastSyncTime.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(resetLastSyncTimeCode, value))
                    _ResetLastSyncTime = null;
            }
        }

        /// <summary>
        /// Named with a lowercase field, but it follows the same flag pattern and the same
        /// ResetAllSyncDate handling as the other DailyCompleteSyncDone properties.
        /// </summary>
        public bool StorageLocationDailyCompleteSyncDone
        {
            get
            {
                if (!_storageLocationDailyCompleteSyncDone.HasValue)
                    _storageLocationDailyCompleteSyncDone = AppSettings.GetValueOrDefault(
                        storageLocationDailyCompleteSyncDoneCode, SettingsDefaultBool);
                return _storageLocationDailyCompleteSyncDone.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(storageLocationDailyCompleteSyncDoneCode, value))
                    _storageLocationDailyCompleteSyncDone = null;
            }
        }

        /// <summary>
        /// Its key string starts with an uppercase S, unlike most keys. The store sees that exact
        /// spelling.
        /// </summary>
        public bool StoreDailyCompleteSyncDone
        {
            get
            {
                if (!_storeDailyCompleteSyncDone.HasValue)
                    _storeDailyCompleteSyncDone =
                        AppSettings.GetValueOrDefault(storeDailyCompleteSyncDoneCode, SettingsDefaultBool);
                return _storeDailyCompleteSyncDone.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(storeDailyCompleteSyncDoneCode, value))
                    _storeDailyCompleteSyncDone = null;
            }
        }

        /// <summary>
        /// Backed by _TransInit and the transInit key. Defaults to false when the key is missing.
        /// </summary>
        public bool TranslationInitialized
        {
            get
            {
                if (!_TransInit.HasValue)
                    _TransInit =
                        AppSettings.GetValueOrDefault(transInitCode, SettingsDefaultBool);
                return _TransInit.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(transInitCode, value))
                    _TransInit = null;
            }
        }

        /// <summary>
        /// Defaults to false. When it is true, the other proxy properties still return whatever was
        /// stored, including empty defaults.
        /// </summary>
        public bool UseProxy
        {
            get
            {
                if (!_UseProxy.HasValue)
                    _UseProxy =
                        AppSettings.GetValueOrDefault(useProxyCode, SettingsDefaultBool);
                return _UseProxy.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(useProxyCode, value))
                    _UseProxy = null;
            }
        }

        /// <summary>
        /// Defaults to false. This class never flips it on its own; only callers, or
        /// ClearAllSettings through the store reset, change it.
        /// </summary>
        public bool UserConnected
        {
            get
            {
                if (!_UserConnected.HasValue)
                    _UserConnected =
                        AppSettings.GetValueOrDefault(userConnectedCode, SettingsDefaultBool);
                return _UserConnected.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(userConnectedCode, value))
                    _UserConnected = null;
            }
        }

        /// <summary>
        /// Empty string until set. See LastUserId for the separate key.
        /// </summary>
        public string UserId
        {
            get
            {
                if (string.IsNullOrEmpty(_UserId)) _UserId = AppSettings.GetValueOrDefault(userIdCode, SettingsDefault);
                return _UserId;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(userIdCode, value))
                    _UserId = string.Empty;
            }
        }

        /// <summary>
        /// Defaults to false until a caller stores true.
        /// </summary>
        public bool UserInitialized
        {
            get
            {
                if (!_UserInitialized.HasValue)
                    _UserInitialized =
                        AppSettings.GetValueOrDefault(userInitializedCode, SettingsDefaultBool);
                return _UserInitialized.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(userInitializedCode, value))
                    _UserInitialized = null;
            }
        }

        /// <summary>
        /// One of the daily flags that ResetAllSyncDate sets to false.
        /// </summary>
        public bool WorkingRequestTypeDailyCompleteSyncDone
        {
            get
            {
                if (!_workingRequestTypeDailyCompleteSyncDone.HasValue)
                    _workingRequestTypeDailyCompleteSyncDone =
                        AppSettings.GetValueOrDefault(workingRequestTypeDailyCompleteSyncDoneCode, SettingsDefaultBool);
                return _workingRequestTypeDailyCompleteSyncDone.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(workingRequestTypeDailyCompleteSyncDoneCode, value))
                    _workingRequestTypeDailyCompleteSyncDone = null;
            }
        }

        /// <summary>
        /// Unlike the other properties, this getter checks the store on every call. Contains
        /// chooses between null and the stored integer, and the field is overwritten each time.
        /// Example: after setting 7 the getter returns 7; after setting null the key is removed and
        /// it returns null, not 0.
        /// </summary>
        public int? WorkOrderAdvancedFilterGeneralLowerLimitDays
        {
            get
            {
                if (!AppSettings.Contains(WorkOrderAdvancedFilterGeneralLowerLimitDaysCode))
                    _WorkOrderAdvancedFilterGeneralLowerLimitDays = null;
                else
                    _WorkOrderAdvancedFilterGeneralLowerLimitDays =
                        AppSettings.GetValueOrDefault(WorkOrderAdvancedFilterGeneralLowerLimitDaysCode, SettingsDefaultInt);
                return _WorkOrderAdvancedFilterGeneralLowerLimitDays;
            }
            set
            {
                // A null value removes the key instead of storing a marker value, which is what
                // lets the getter's Contains check report the limit as absent.
                if (!value.HasValue)
                {
                    AppSettings.Remove(WorkOrderAdvancedFilterGeneralLowerLimitDaysCode);
                    _WorkOrderAdvancedFilterGeneralLowerLimitDays = null;
                }
                else if (AppSettings.AddOrUpdateValue(WorkOrderAdvancedFilterGeneralLowerLimitDaysCode, value.Value))
                    _WorkOrderAdvancedFilterGeneralLowerLimitDays = null;
            }
        }

        /// <summary>
        /// Independent of the lower day count: setting this to false keeps the stored days, and
        /// days can be stored while this is false.
        /// </summary>
        public bool WorkOrderAdvancedFilterGeneralLowerLimitEnabled
        {
            get
            {
                if (!_WorkOrderAdvancedFilterGeneralLowerLimitEnabled.HasValue)
                    _WorkOrderAdvancedFilterGeneralLowerLimitEnabled =
                        AppSettings.GetValueOrDefault(WorkOrderAdvancedFilterGeneralLowerLimitEnabledCode, SettingsDefaultBool);
                return _WorkOrderAdvancedFilterGeneralLowerLimitEnabled.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(WorkOrderAdvancedFilterGeneralLowerLimitEnabledCode, value))
                    _WorkOrderAdvancedFilterGeneralLowerLimitEnabled = null;
            }
        }

        /// <summary>
        /// Handles a missing key as null, like the lower limit, under its own key. The two limits
        /// are stored separately, and neither setter compares them.
        /// </summary>
        public int? WorkOrderAdvancedFilterGeneralUpperLimitDays
        {
            get
            {
                if (!AppSettings.Contains(WorkOrderAdvancedFilterGeneralUpperLimitDaysCode))
                    _WorkOrderAdvancedFilterGeneralUpperLimitDays = null;
                else
                    _WorkOrderAdvancedFilterGeneralUpperLimitDays =
                        AppSettings.GetValueOrDefault(WorkOrderAdvancedFilterGeneralUpperLimitDaysCode, SettingsDefaultInt);
                return _WorkOrderAdvancedFilterGeneralUpperLimitDays;
            }
            set
            {
                if (!value.HasValue)
                {
                    AppSettings.Remove(WorkOrderAdvancedFilterGeneralUpperLimitDaysCode);
                    _WorkOrderAdvancedFilterGeneralUpperLimitDays = null;
                }
                else if (AppSettings.AddOrUpdateValue(WorkOrderAdvancedFilterGeneralUpperLimitDaysCode, value.Value))
                    _WorkOrderAdvancedFilterGeneralUpperLimitDays = null;
            }
        }

        /// <summary>
        /// Defaults to false. It is separate from the upper day count in the same way the lower
        /// flag is from its days.
        /// </summary>
        public bool WorkOrderAdvancedFilterGeneralUpperLimitEnabled
        {
            get
            {
                if (!_WorkOrderAdvancedFilterGeneralUpperLimitEnabled.HasValue)
                    _WorkOrderAdvancedFilterGeneralUpperLimitEnabled =
                        AppSettings.GetValueOrDefault(WorkOrderAdvancedFilterGeneralUpperLimitEnabledCode, SettingsDefaultBool);
                return _WorkOrderAdvancedFilterGeneralUpperLimitEnabled.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(WorkOrderAdvancedFilterGeneralUpperLimitEnabledCode, value))
                    _WorkOrderAdvancedFilterGeneralUpperLimitEnabled = null;
            }
        }

        /// <summary>
        /// Reset to false by ResetAllSyncDate, like the other flags ending in
        /// DailyCompleteSyncDone.
        /// </summary>
        public bool WorkOrderDailyCompleteSyncDone
        {
            get
            {
                if (!_WorkOrderDailyCompleteSyncDone.HasValue)
                    _WorkOrderDailyCompleteSyncDone =
                        AppSettings.GetValueOrDefault(workOrderDailyCompleteSyncDoneCode, SettingsDefaultBool);
                return _WorkOrderDailyCompleteSyncDone.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(workOrderDailyCompleteSyncDoneCode, value))
                    _WorkOrderDailyCompleteSyncDone = null;
            }
        }

        /// <summary>
        /// Work-request daily flag; defaults to false and is reset by ResetAllSyncDate.
        /// </summary>
        public bool WorkRequestDailyCompleteSyncDone
        {
            get
            {
                if (!_WorkRequestDailyCompleteSyncDone.HasValue)
                    _WorkRequestDailyCompleteSyncDone =
                        AppSettings.GetValueOrDefault(workRequestDailyCompleteSyncDoneCode, SettingsDefaultBool);
                return _WorkRequestDailyCompleteSyncDone.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(workRequestDailyCompleteSyncDoneCode, value))
                    _WorkRequestDailyCompleteSyncDone = null;
            }
        }

        /// <summary>
        /// Calls GetAppSettings on the first access and keeps the result. Every property and method
        /// goes through here, which is why the constructor does not need the store. If the factory
        /// returns null, the next access calls it again.
        /// </summary>
        private ISettings AppSettings
        {
            get
            {
                if (_AppSettings == null)
                {
                    _AppSettings = GetAppSettings();
                }
                return _AppSettings;
            }
        }

        /// <summary>
        /// Clears the store and every cached field, so the next get of each property rereads the
        /// store and returns its default.
        /// </summary>
        public void ClearAllSettings()
        {
            // Emptying the store alone would not be enough, because the caches would keep
            // returning the old values.
            AppSettings.Clear();
            // Finds caches by their leading underscore and skips _AppSettings so the store object
            // survives. Every other matching field is a nullable or string cache, so null is valid
            // for each. A new cache field is reset only if its name starts with an underscore.
            foreach (var fi in typeof(MainSettings).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(x => x.Name.StartsWith("_") && x.Name != "_AppSettings"))
                fi.SetValue(this, null);
        }

        /// <summary>
        /// The work-order list filter flags all default to false and persist under their wos… keys
        /// until changed.
        /// </summary>
        public bool WOsSearchFilterHighPriorityFirst
        {
            get
            {
                if (!_WOsSearchFilterHighPriorityFirst.HasValue)
                    _WOsSearchFilterHighPriorityFirst =
                        AppSettings.GetValueOrDefault(wosSearchFilterHighPriorityFirst, SettingsDefaultBool);
                return _WOsSearchFilterHighPriorityFirst.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(wosSearchFilterHighPriorityFirst, value))
                    _WOsSearchFilterHighPriorityFirst = null;
            }
        }

        /// <summary>
        /// Stored under wosSearchFilterONCurrentUser; defaults to false.
        /// </summary>
        public bool WOsSearchFilterONCurrentUser
        {
            get
            {
                if (!_WOsSearchFilterONCurrentUser.HasValue)
                    _WOsSearchFilterONCurrentUser =
                        AppSettings.GetValueOrDefault(wosSearchFilterONCurrentUserCode, SettingsDefaultBool);
                return _WOsSearchFilterONCurrentUser.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(wosSearchFilterONCurrentUserCode, value))
                    _WOsSearchFilterONCurrentUser = null;
            }
        }

        /// <summary>
        /// Defaults to false. ResetAllSyncDate does not touch any search filter.
        /// </summary>
        public bool WOsSearchFilterONErrorItems
        {
            get
            {
                if (!_WOsSearchFilterONErrorItems.HasValue)
                    _WOsSearchFilterONErrorItems =
                        AppSettings.GetValueOrDefault(wosSearchFilterONErrorItems, SettingsDefaultBool);
                return _WOsSearchFilterONErrorItems.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(wosSearchFilterONErrorItems, value))
                    _WOsSearchFilterONErrorItems = null;
            }
        }

        /// <summary>
        /// Defaults to false, with the same cache handling as the other filter flags.
        /// </summary>
        public bool WOsSearchFilterONModifiedItems
        {
            get
            {
                if (!_WOsSearchFilterONModifiedItems.HasValue)
                    _WOsSearchFilterONModifiedItems =
                        AppSettings.GetValueOrDefault(wosSearchFilterONModifiedItems, SettingsDefaultBool);
                return _WOsSearchFilterONModifiedItems.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(wosSearchFilterONModifiedItems, value))
                    _WOsSearchFilterONModifiedItems = null;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool WOsSearchFilterONToSyncItems
        {
            get
            {
                if (!_WOsSearchFilterONToSyncItems.HasValue)
                    _WOsSearchFilterONToSyncItems =
                        AppSettings.GetValueOrDefault(wosSearchFilterONToSyncItems, SettingsDefaultBool);
                return _WOsSearchFilterONToSyncItems.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(wosSearchFilterONToSyncItems, value))
                    _WOsSearchFilterONToSyncItems = null;
            }
        }

        /// <summary>
        /// Defaults to false until a caller writes it.
        /// </summary>
        public bool WOsSearchFilterONWithFilesItems
        {
            get
            {
                if (!_WOsSearchFilterONWithFilesItems.HasValue)
                    _WOsSearchFilterONWithFilesItems =
                        AppSettings.GetValueOrDefault(wosSearchFilterONWithFilesItems, SettingsDefaultBool);
                return _WOsSearchFilterONWithFilesItems.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(wosSearchFilterONWithFilesItems, value))
                    _WOsSearchFilterONWithFilesItems = null;
            }
        }

        /// <summary>
        /// The setter empties the cache with null, while several other text properties use
        /// string.Empty. The getter's IsNullOrEmpty test treats both the same.
        /// </summary>
        public string WOsSearchFilterText
        {
            get
            {
                if (string.IsNullOrEmpty(_WOsSearchFilterText))
                    _WOsSearchFilterText = AppSettings.GetValueOrDefault(wosSearchFilterText, SettingsDefault);
                return _WOsSearchFilterText;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(wosSearchFilterText, value))
                    _WOsSearchFilterText = null;
            }
        }

        /// <summary>
        /// Defaults to an empty string. An empty filter is never cached, so each read goes to the
        /// store.
        /// </summary>
        public string BackOfficeInventoriesFilterText
        {
            get
            {
                if (string.IsNullOrEmpty(_BackOfficeInventoriesFilterText))
                    _BackOfficeInventoriesFilterText = AppSettings.GetValueOrDefault(backOfficeInventoriesFilterTextCode, SettingsDefault);
                return _BackOfficeInventoriesFilterText;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(backOfficeInventoriesFilterTextCode, value))
                    _BackOfficeInventoriesFilterText = null;
            }
        }

        /// <summary>
        /// Back-office inventory filter flag; defaults to false.
        /// </summary>
        public bool BackOfficeInventoriesSearchFilterONErrorItems
        {
            get
            {
                if (!_BackOfficeInventoriesSearchFilterONErrorItems.HasValue)
                    _BackOfficeInventoriesSearchFilterONErrorItems =
                        AppSettings.GetValueOrDefault(backOfficeInventoriesSearchFilterONErrorItemsCode, SettingsDefaultBool);
                return _BackOfficeInventoriesSearchFilterONErrorItems.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(backOfficeInventoriesSearchFilterONErrorItemsCode, value))
                    _BackOfficeInventoriesSearchFilterONErrorItems = null;
            }
        }

        /// <summary>
        /// Defaults to false. It is kept separate from the matching work-order and work-request
        /// filters.
        /// </summary>
        public bool BackOfficeInventoriesSearchFilterONToSyncItems
        {
            get
            {
                if (!_BackOfficeInventoriesSearchFilterONToSyncItems.HasValue)
                    _BackOfficeInventoriesSearchFilterONToSyncItems =
                        AppSettings.GetValueOrDefault(backOfficeInventoriesSearchFilterONToSyncItemsCode, SettingsDefaultBool);
                return _BackOfficeInventoriesSearchFilterONToSyncItems.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(backOfficeInventoriesSearchFilterONToSyncItemsCode, value))
                    _BackOfficeInventoriesSearchFilterONToSyncItems = null;
            }
        }

        /// <summary>
        /// First runs every public ResetLast…SyncDate method; the eight shown here each remove one
        /// date key. Then it sets every writable bool property ending in DailyCompleteSyncDone to
        /// false through its setter, which stores false instead of removing the key. The
        /// First…SyncDone flags and ResetLastSyncTime keep their values.
        /// </summary>
        public void ResetAllSyncDate()
        {
            // \w+ needs at least one character between ResetLast and SyncDate, and the anchors
            // keep out names that only contain the pattern somewhere inside.
            var rgx = new Regex("^ResetLast\\w+SyncDate$");
            // GetType() returns the runtime type, so a derived class's matching public methods,
            // and its overrides of these virtual ones, are what get invoked. Invoke passes no
            // arguments, so a matching method that takes parameters would throw here.
            var resetLastSyncMethods = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(x => rgx.IsMatch(x.Name) && x.IsPublic).ToList();
            foreach (var miToInvoke in resetLastSyncMethods)
                miToInvoke.Invoke(this, null);
            // Filtering on suffix, CanWrite and bool type makes SetValue(false) fit each property.
            // Because it goes through each setter, each flag's cache is cleared as usual.
            var pis = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.Name.EndsWith("DailyCompleteSyncDone") && x.CanWrite && x.PropertyType == typeof(bool))
                .ToList();
            foreach (var pi in pis)
                pi.SetValue(this, false);
        }

        /// <summary>
        /// Removing the key, rather than writing SettingsDefaultDateTime, leaves the store as if no
        /// sync had happened. Clearing the field makes the next get return SettingsDefaultDateTime
        /// instead of the old cached date. The method is virtual, so ResetAllSyncDate calls a
        /// derived class's override.
        /// </summary>
        public virtual void ResetLastAssetSyncDate()
        {
            AppSettings.Remove(lastAssetSyncDateCode);
            _LastAssetSyncDate = null;
        }

        /// <summary>
        /// Both steps matter: without the Remove the reread would find the old date, and without
        /// nulling the field the getter would keep returning its cache.
        /// </summary>
        public virtual void ResetLastBackOfficeInventorySyncDate()
        {
            AppSettings.Remove(lastBackOfficeInventorySyncDateCode);
            _LastBackOfficeInventorySyncDate = null;
        }

        /// <summary>
        /// Same remove-then-invalidate pair for the part sync date.
        /// </summary>
        public virtual void ResetLastPartSyncDate()
        {
            AppSettings.Remove(lastPartSyncDateCode);
            _LastPartSyncDate = null;
        }

        /// <summary>
        /// Brings LastStorageLocationSyncDate back to SettingsDefaultDateTime.
        /// </summary>
        public virtual void ResetLastStorageLocationSyncDate()
        {
            AppSettings.Remove(lastStorageLocationSyncDateCode);
            _LastStorageLocationSyncDate = null;
        }

        /// <summary>
        /// Brings LastStoreSyncDate back to SettingsDefaultDateTime.
        /// </summary>
        public virtual void ResetLastStoreSyncDate()
        {
            AppSettings.Remove(lastStoreSyncDateCode);
            _LastStoreSyncDate = null;
        }

        /// <summary>
        /// Removes the working request type date key and its cache.
        /// </summary>
        public virtual void ResetLastWorkingRequestTypeSyncDate()
        {
            AppSettings.Remove(lastWorkingRequestTypeSyncDateCode);
            _LastWorkingRequestTypeSyncDate = null;
        }

        /// <summary>
        /// Removes lastWorkOrderSyncDate. The next LastWorkOrderSyncDate get returns
        /// SettingsDefaultDateTime.
        /// </summary>
        public virtual void ResetLastWorkOrderSyncDate()
        {
            AppSettings.Remove(lastWorkOrderSyncDateCode);
            _LastWorkOrderSyncDate = null;
        }

        /// <summary>
        /// Removes the work-request date key and its cache.
        /// </summary>
        public virtual void ResetLastWorkRequestSyncDate()
        {
            AppSettings.Remove(lastWorkRequestSyncDateCode);
            _LastWorkRequestSyncDate = null;
        }

        /// <summary>
        /// The work-request list filter flags mirror the work-order ones under wreqs… keys and all
        /// default to false.
        /// </summary>
        public bool WReqsSearchFilterONCurrentUser
        {
            get
            {
                if (!_WReqsSearchFilterONCurrentUser.HasValue)
                    _WReqsSearchFilterONCurrentUser =
                        AppSettings.GetValueOrDefault(wreqsSearchFilterONCurrentUser, SettingsDefaultBool);
                return _WReqsSearchFilterONCurrentUser.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(wreqsSearchFilterONCurrentUser, value))
                    _WReqsSearchFilterONCurrentUser = null;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool WReqsSearchFilterONErrorItems
        {
            get
            {
                if (!_WReqsSearchFilterONErrorItems.HasValue)
                    _WReqsSearchFilterONErrorItems =
                        AppSettings.GetValueOrDefault(wreqsSearchFilterONErrorItems, SettingsDefaultBool);
                return _WReqsSearchFilterONErrorItems.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(wreqsSearchFilterONErrorItems, value))
                    _WReqsSearchFilterONErrorItems = null;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool WReqsSearchFilterONToSyncItems
        {
            get
            {
                if (!_WReqsSearchFilterONToSyncItems.HasValue)
                    _WReqsSearchFilterONToSyncItems =
                        AppSettings.GetValueOrDefault(wreqsSearchFilterONToSyncItems, SettingsDefaultBool);
                return _WReqsSearchFilterONToSyncItems.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(wreqsSearchFilterONToSyncItems, value))
                    _WReqsSearchFilterONToSyncItems = null;
            }
        }

        /// <summary>
        /// Defaults to false until written.
        /// </summary>
        public bool WReqsSearchFilterONWithFilesItems
        {
            get
            {
                if (!_WReqsSearchFilterONWithFilesItems.HasValue)
                    _WReqsSearchFilterONWithFilesItems =
                        AppSettings.GetValueOrDefault(wreqsSearchFilterONWithFilesItems, SettingsDefaultBool);
                return _WReqsSearchFilterONWithFilesItems.Value;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(wreqsSearchFilterONWithFilesItems, value))
                    _WReqsSearchFilterONWithFilesItems = null;
            }
        }

        /// <summary>
        /// Like WOsSearchFilterText, the setter resets the cache to null. An empty stored filter is
        /// reread from the store on every get.
        /// </summary>
        public string WReqsSearchFilterText
        {
            get
            {
                if (string.IsNullOrEmpty(_WReqsSearchFilterText))
                    _WReqsSearchFilterText = AppSettings.GetValueOrDefault(wreqsSearchFilterText, SettingsDefault);
                return _WReqsSearchFilterText;
            }
            set
            {
                if (AppSettings.AddOrUpdateValue(wreqsSearchFilterText, value))
                    _WReqsSearchFilterText = null;
            }
        }

        /// <summary>
        /// The only place the factory is called. AppSettings calls it whenever its cached store is
        /// still null.
        /// </summary>
        private ISettings GetAppSettings()
        {
            return settingsFactory.GetSettings();
        }
    }
}
