/*
 * Turns the product named in the current configuration into feature switches for the mobile
 * screens, the HTTP client and back-office sync. Each getter reads CurrentConfig.ProductName
 * through the injected config service and compares it with Nordavan_C2_BUGGY, Nordavan_C3_ELVERIO
 * or Nordavan_CYNOVIA_BDS. It then returns a newly built parameters object, and GetParameters
 * bundles twelve of these results into one BackOfficeParameters. Nothing is cached, so every call
 * reflects the configuration loaded at that moment. The configuration must be loaded before
 * calling any getter that reads ProductName, because only GetHttpClientParameters checks
 * CurrentConfig for null.
 */
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal
{
    public class BackOfficeParametersService : IBackOfficeParametersService
    {
        /// <summary>
        /// This is the only dependency and the only source of the product choice. It is read again
        /// on every getter call, so no product value is ever stored here.
        /// </summary>
        private readonly ICurrentConfigService currentConfigService;

        public BackOfficeParametersService(ICurrentConfigService currentConfigService)
        {
            this.currentConfigService = currentConfigService;
        }

        public AssetHistoryParameters GetAssetHistoryParameters()
        {
            // The QR code is shown only for Nordavan_C3_ELVERIO. Every other product, including
            // any product added later, gets false.
            var p = new AssetHistoryParameters
            {
                IsDisplayQrCode = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C3_ELVERIO,
            };
            return p;
        }

        public AssetMetersParameters GetAssetMetersParameters()
        {
            var p = new AssetMetersParameters
            {
                DisplayAssetDiffenrential = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
            };
            return p;
        }

        public AssetParameters GetAssetParameters()
        {
            // IsVerifyItemExist and IsAssetOrComponent always hold the same value, true only for
            // Nordavan_CYNOVIA_BDS. DocumentRightPerBody uses != instead, so it is false only for
            // Nordavan_C3_ELVERIO. For example, Nordavan_C2_BUGGY gets false, false and true.
            var p = new AssetParameters
            {
                IsVerifyItemExist = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                IsAssetOrComponent = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                DocumentRightPerBody = currentConfigService.CurrentConfig.ProductName != DMA.Common.Enums.Product.Nordavan_C3_ELVERIO
            };
            return p;
        }

        public AssetSafetyNotesParameters GetAssetSafetyNotesParameters()
        {
            var p = new AssetSafetyNotesParameters
            {
                DisplayAssetSafetyNotes = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
            };
            return p;
        }

        public AuthenticationParameters GetAuthenticationParameters()
        {
            // Only Nordavan_CYNOVIA_BDS gets DisplaySociety true. Every other product, including
            // one not listed in this class, gets false from the == test.
            var p = new AuthenticationParameters
            {
                DisplaySociety = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
            };
            return p;
        }

        public CustomFieldsParameters GetCustomFieldsParameters()
        {
            var p = new CustomFieldsParameters
            {
                HasAssetDependency = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
            };
            return p;
        }

        public DateTimeParameters GetDateTimeParameters()
        {
            // DisplayTime is true for every product, and this getter never touches CurrentConfig,
            // so it does not depend on a loaded configuration.
            var p = new DateTimeParameters();
            p.DisplayTime = true;

            return p;
        }

        public DeepLinkingParameters GetDeepLinkingParameters()
        {
            var p = new DeepLinkingParameters
            {
                EnableDeepLinking = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C2_BUGGY,
            };
            return p;
        }

        public DefaultValuesParameters GetDefaultValuesParameters()
        {
            // IdOnly is true only for Nordavan_C3_ELVERIO and false for every other product.
            if (currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C3_ELVERIO)
                return new DefaultValuesParameters
                {
                    IdOnly = true,
                };
            else
                return new DefaultValuesParameters
                {
                    IdOnly = false,
                };
        }

        public GlobalSyncParameters GetGlobalSyncParameters()
        {
            var p = new GlobalSyncParameters();

            // Parts are synced for every product except Nordavan_C3_ELVERIO.
            p.IsSyncParts = currentConfigService.CurrentConfig.ProductName != DMA.Common.Enums.Product.Nordavan_C3_ELVERIO;

            return p;
        }

        public HttpClientParameters GetHttpClientParameters()
        {
            var p = new HttpClientParameters();

            // The null check lets this getter run before a configuration is loaded. With
            // CurrentConfig null the locale cookie flag is false, which is the same result as for
            // any product other than Nordavan_C2_BUGGY.
            p.IsAddLocaleCookieInRequestHeader = currentConfigService.CurrentConfig != null ? currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C2_BUGGY : false;

            return p;
        }

        public InventoriesParameters GetInventoriesParameters()
        {
            // This uses !=, so the state is shown for every product except Nordavan_CYNOVIA_BDS.
            // That is the reverse of the asset and movement switches, which turn on only for that
            // product.
            var p = new InventoriesParameters
            {
                DisplayState = currentConfigService.CurrentConfig.ProductName != DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
            };
            return p;
        }

        public MovementsParameters GetMovementsParameters()
        {
            var p = new MovementsParameters();

            // The display and read-only switches below share this test. Under Nordavan_CYNOVIA_BDS
            // every listed movement field is shown and the asset, BT, component and cost center
            // fields are read-only. DisplayPrice and InitOnlyWithLastStore are the exceptions. For
            // example, Nordavan_C3_ELVERIO gets only DisplayPrice true.
            p.DisplayAsset = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS;
            p.DisplayBT = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS;
            p.DisplayComponent = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS;
            p.DisplayContextTuple = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS;
            p.DisplayCostCenter = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS;
            p.DisplayWorkType = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS;
            p.DisplayRecalculateVac = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS;
            // Price is the one movement field shown for two products, Nordavan_CYNOVIA_BDS and
            // Nordavan_C3_ELVERIO. Nordavan_C2_BUGGY and any other product hide it.
            p.DisplayPrice = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS ||
                            currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C3_ELVERIO;
            p.DisplayDate = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS;

            p.AssetReadOnly = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS;
            p.BTReadOnly = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS;
            p.ComponentReadOnly = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS;
            p.CostCenterReadOnly = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS;
            // This is the only movement switch tied to Nordavan_C2_BUGGY rather than
            // Nordavan_CYNOVIA_BDS.
            p.InitOnlyWithLastStore = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C2_BUGGY;

            return p;
        }

        public BackOfficeParameters GetParameters()
        {
            // Each call runs twelve getters, each reading the configuration and building a new
            // object. Other getters, such as GetMovementsParameters and GetWorksParameters, are
            // not part of this bundle, so their values have to be fetched by calling them
            // directly.
            var p = new BackOfficeParameters
            {
                DateTimeParameters = GetDateTimeParameters(),
                WorkOrderPartsParameters = GetWorkOrderPartsParameters(),
                WorkOrderCreationParameters = GetWorkOrderCreationParameters(),
                WebServicesParameters = GetWebServicesParameters(),
                DefaultValuesParameters = GetDefaultValuesParameters(),
                AssetParameters = GetAssetParameters(),
                AssetSafetyNotesParameters = GetAssetSafetyNotesParameters(),
                AuthenticationParameters = GetAuthenticationParameters(),
                InventoriesParameters = GetInventoriesParameters(),
                PartParameters = GetPartParameters(),
                StoreParameters = GetStoreParameters(),
                PartMovementsParameters = GetPartMovementsParameters(),
            };
            return p;
        }

        public PartMovementsParameters GetPartMovementsParameters()
        {
            // FilterOnStockManagement and PartMovementRightPerBody are exact opposites, both keyed
            // on Nordavan_C2_BUGGY. That product gets PartMovementRightPerBody true with the stock
            // management filter off, and every other product gets the reverse. AskForNullPrice is
            // on only for Nordavan_C3_ELVERIO.
            var p = new PartMovementsParameters
            {
                FilterOnStockManagement = currentConfigService.CurrentConfig.ProductName != DMA.Common.Enums.Product.Nordavan_C2_BUGGY,
                ShowOMTitle = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                PartMovementRightPerBody = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C2_BUGGY,
                AskForNullPrice = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C3_ELVERIO,

            };
            return p;
        }

        public PartParameters GetPartParameters()
        {
            // Both flags use !=, so a product not listed here gets both true. Nordavan_C3_ELVERIO
            // gets DisplayPartSyncDiff false with SmallPageSizePaginatedSync true, and
            // Nordavan_CYNOVIA_BDS gets the reverse.
            var p = new PartParameters
            {
                DisplayPartSyncDiff = currentConfigService.CurrentConfig.ProductName != DMA.Common.Enums.Product.Nordavan_C3_ELVERIO,
                SmallPageSizePaginatedSync = currentConfigService.CurrentConfig.ProductName != DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS
            };
            return p;
        }

        public SchedulerParameters GetSchedulerParameters()
        {
            var p = new SchedulerParameters
            {
                RightsByButton = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C3_ELVERIO,
            };
            return p;
        }

        public StoreParameters GetStoreParameters()
        {
            // HasSyncDiff uses the same test as GetWorkingRequestTypeParameters, true only for
            // Nordavan_CYNOVIA_BDS.
            var p = new StoreParameters
            {
                HasSyncDiff = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
            };
            return p;
        }

        public WebServicesParameters GetWebServicesParameters()
        {
            // Each download switch is tested on its own. Traced for Nordavan_C3_ELVERIO, job task
            // parameters, work request titles and units are downloaded, while inventory state,
            // operating status, working request types and asset brand and model are not. A product
            // not listed here downloads only inventory state, units and asset brand and model.
            var p = new WebServicesParameters
            {
                DownloadJobTaskParameters = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C3_ELVERIO,
                DownloadWorkRequestTitle = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C3_ELVERIO,
                DownloadInventoryState = currentConfigService.CurrentConfig.ProductName != DMA.Common.Enums.Product.Nordavan_C3_ELVERIO,
                DownloadOperatingStatus = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                DownloadUnits = currentConfigService.CurrentConfig.ProductName != DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                DownloadWorkingRequestTypes = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C2_BUGGY,
                DownloadAssetBrandAndModel = currentConfigService.CurrentConfig.ProductName != DMA.Common.Enums.Product.Nordavan_C3_ELVERIO,
            };
            return p;
        }

        public WorkingRequestTypeParameters GetWorkingRequestTypeParameters()
        {
            var p = new WorkingRequestTypeParameters
            {
                HasSyncDiff = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
            };
            return p;
        }

        public WorkOrderCreationParameters GetWorkOrderCreationParameters()
        {
            // There are three outcomes. Nordavan_C2_BUGGY and Nordavan_CYNOVIA_BDS show the code,
            // Nordavan_C3_ELVERIO hides it, and any other product keeps the default CodeVisible of
            // WorkOrderCreationParameters.
            if (currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C2_BUGGY ||
                currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS)
                return new WorkOrderCreationParameters
                {
                    CodeVisible = true
                };
            else if (currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C3_ELVERIO)
                return new WorkOrderCreationParameters
                {
                    CodeVisible = false
                };
            else
                return new WorkOrderCreationParameters();
        }

        public WorkOrderJobTaskParameters GetWorkOrderJobTaskParameters()
        {
            // For Nordavan_C2_BUGGY this yields DisplayDuration false, DisplayComment true and
            // SearchAssetReadable true. DisplayComment is the only flag here that a product not
            // listed gets as true.
            var p = new WorkOrderJobTaskParameters
            {
                DisplayDuration = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C3_ELVERIO,
                DisplayComment = currentConfigService.CurrentConfig.ProductName != DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                SearchAssetReadable = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C2_BUGGY
            };
            return p;
        }

        public WorkOrderMeterParameters GetWorkOrderMeterParameters()
        {
            var p = new WorkOrderMeterParameters();

            // Nordavan_C2_BUGGY rejects a smaller meter value outright, while Nordavan_C3_ELVERIO
            // asks for confirmation for both smaller and greater values. Every other product
            // applies neither check.
            p.DenyMeterValueSmaller = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C2_BUGGY;
            p.ConfirmMeterValueSmaller = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C3_ELVERIO;
            p.ConfirmMeterValueGreater = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C3_ELVERIO;

            return p;
        }

        public WorkOrderPartsParameters GetWorkOrderPartsParameters()
        {
            // Nordavan_C2_BUGGY and Nordavan_C3_ELVERIO each have a fixed set of values. Any other
            // product, including Nordavan_CYNOVIA_BDS and any new product, gets the last set,
            // which is the only one with IsFilterOnStoreManagment set to true.
            if (currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C2_BUGGY)
            {
                var p = new WorkOrderPartsParameters
                {
                    DisplayAchieved = true,
                    DisplayDueQuantity = true,
                    DisplayStore = true,

                    CanEditStoreIfReal = false,

                    IsFilterOnEntity = true,
                    IsFilterOnStoreManagment = false
                };
                return p;
            }
            else if (currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C3_ELVERIO)
            {
                // This set differs from the Nordavan_C2_BUGGY set in three fields:
                // DisplayDueQuantity is false, CanEditStoreIfReal is true and IsFilterOnEntity is
                // false.
                var p = new WorkOrderPartsParameters
                {
                    DisplayAchieved = true,
                    DisplayDueQuantity = false,
                    DisplayStore = true,

                    CanEditStoreIfReal = true,

                    IsFilterOnEntity = false,
                    IsFilterOnStoreManagment = false
                };
                return p;
            }
            else
            {
                // DisplayAchieved false appears only in this fallback set, while DisplayStore is
                // true in all three branches.
                var p = new WorkOrderPartsParameters
                {
                    DisplayAchieved = false,
                    DisplayDueQuantity = true,
                    DisplayStore = true,

                    CanEditStoreIfReal = true,

                    IsFilterOnEntity = true,
                    IsFilterOnStoreManagment = true
                };

                return p;
            }
        }

        public WorkOrderTechniciansParameters GetWorkOrderTechniciansParameters()
        {
            // DisplayAchieved and DisplayInterventionTime are fixed at false for every product.
            // Only ChooseNoDoubleNewTechnician depends on the product, and it is true for
            // Nordavan_CYNOVIA_BDS.
            var p = new WorkOrderTechniciansParameters
            {
                DisplayAchieved = false,
                DisplayInterventionTime = false,
                ChooseNoDoubleNewTechnician = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
            };
            return p;
        }

        public WorkRequestRecipientsParameters GetWorkRequestRecipientsParameters()
        {
            var p = new WorkRequestRecipientsParameters();

            // The value is constant for every product. Like GetDateTimeParameters, this getter
            // never reads the configuration.
            p.DisplayAchieved = true;

            return p;
        }

        public WorkRequestsParameters GetWorkRequestsParameters()
        {
            var p = new WorkRequestsParameters();

            // The first two flags are complementary: Nordavan_C2_BUGGY checks the create right
            // instead of using a custom field, and every other product uses the custom field.
            p.HasWorkRequestToWorkOrderAndUseCustomField =
                currentConfigService.CurrentConfig.ProductName != DMA.Common.Enums.Product.Nordavan_C2_BUGGY;

            p.HasWorkRequestToWorkOrderAndHasToCheckCreateWORight =
                currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_C2_BUGGY;

            // Nordavan_CYNOVIA_BDS therefore ends up with both the custom field flag and this
            // right check true. Nordavan_C3_ELVERIO ends up with only the custom field flag.
            p.HasWorkRequestToWorkOrderAndHasToCheckWRToWORight =
                currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS;

            p.ClosureIsAllowedForActivity = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS;

            p.DisplayRecipient = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS;

            // Localisation is hidden only for Nordavan_C3_ELVERIO, and a product not listed here
            // shows it.
            p.LocalisationVisible = currentConfigService.CurrentConfig.ProductName != DMA.Common.Enums.Product.Nordavan_C3_ELVERIO;

            return p;
        }

        public WorksParameters GetWorksParameters()
        {
            // Ten switches turn on only for Nordavan_CYNOVIA_BDS. Two, DisplayStatesList and
            // UseAssetIdForAssetTree, turn off only for it. So that product gets the asset,
            // component and cost center fields read-only, while every other product gets the
            // states list and the asset id for the asset tree.
            var p = new WorksParameters
            {
                DisplayCostCenter = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                DisplayComponent = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                AssetReadOnly = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                ComponentReadOnly = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                CostCenterReadOnly = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                DisplayDueStartDate = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                DisplayIncidentStartDate = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                DisplayAssetOperatingStatus = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                DisplayCodeCustomCell = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                DisplayStatesList = currentConfigService.CurrentConfig.ProductName != DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                UseAssetIdForAssetTree = currentConfigService.CurrentConfig.ProductName != DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS,
                IsReportCreated = currentConfigService.CurrentConfig.ProductName == DMA.Common.Enums.Product.Nordavan_CYNOVIA_BDS
            };
            return p;
        }
    }
}
