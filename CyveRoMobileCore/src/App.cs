/*
 * Registers the application's services with the MvvmCross IoC container and chooses the object
 * that starts the app. RegisterDependencies maps each interface to an implementation with one of
 * three lifetimes. Lazy singletons are built on first resolve and then shared. Plain type
 * registrations give a new instance on every resolve. One singleton at the end is built eagerly.
 * Initialize, the MvxApplication hook, fills the global provider first and only then registers
 * InitAppService as the custom app start, so those mappings already exist when the app start is
 * later resolved and run.
 */
using DMA.Common.Federation;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.DL;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal;
using CyveRo.Mobile.Core.Sal.BackOfficeComparison;
using CyveRo.Mobile.Core.Sal.Crypto;
using CyveRo.Mobile.Core.Sal.Federation;
using CyveRo.Mobile.Core.Sal.Federation.Logs;
using CyveRo.Mobile.Core.Sal.PaginatedSync;
using CyveRo.Mobile.Core.Sal.PaginatedSync.AssetBrands;
using CyveRo.Mobile.Core.Sal.PaginatedSync.AssetCriticalities;
using CyveRo.Mobile.Core.Sal.PaginatedSync.AssetFamilies;
using CyveRo.Mobile.Core.Sal.PaginatedSync.AssetInterventionHistories;
using CyveRo.Mobile.Core.Sal.PaginatedSync.AssetModels;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Assets;
using CyveRo.Mobile.Core.Sal.PaginatedSync.AssetStates;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Issuers;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Parts;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Recipients;
using CyveRo.Mobile.Core.Sal.PaginatedSync.StorageLocations;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Stores;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Technicians;
using CyveRo.Mobile.Core.Sal.PaginatedSync.WorkOrders;
using CyveRo.Mobile.Core.Sal.PaginatedSync.WorkRequests;
using CyveRo.Mobile.Core.Sal.PaginatedSync.WorkingRequestTypes;
using CyveRo.Mobile.Core.Sal.Scheduler;
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using CyveRo.Mobile.Core.Sal.Sync;
using CyveRo.Mobile.Core.Sal.Update;
using CyveRo.Mobile.Core.Sal.WS;
using CyveRo.Mobile.Core.ViewModels.CustomFields;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using System.Net.Http;
using System.Resources;
using System.Security.Cryptography.X509Certificates;
using BackOfficeAssetBrand = CyveRo.Mobile.Core.Models.BackOfficeAssetBrand;
using BackOfficeAssetCriticality = CyveRo.Mobile.Core.Models.BackOfficeAssetCriticality;
using BackOfficeAssetFamily = CyveRo.Mobile.Core.Models.BackOfficeAssetFamily;
using BackOfficeAssetModel = CyveRo.Mobile.Core.Models.BackOfficeAssetModel;
using BackOfficeAssetState = CyveRo.Mobile.Core.Models.BackOfficeAssetState;

namespace CyveRo.Mobile.Core
{
    /// <summary>
    /// Holds no state of its own, only the registration list and the app start choice; MvvmCross
    /// calls Initialize on it during setup.
    /// </summary>
    public class App : MvxApplication
    {
        /// <summary>
        /// Fills the provider passed in rather than Mvx.IoCProvider directly, so the caller chooses
        /// which container receives the mappings; Initialize passes the global one. Lazy singletons
        /// and type registrations construct nothing at registration time, so their relative order
        /// does not matter for construction. The eager singleton at the end is the exception.
        /// </summary>
        public static void RegisterDependencies(IMvxIoCProvider mvxIoCProvider)
        {
            // Lazy singleton: constructed on the first Resolve and then handed to every later
            // caller, so any state it holds is shared app-wide. A constructor failure surfaces at
            // that first Resolve, not on this line.
            mvxIoCProvider.LazyConstructAndRegisterSingleton<ISchedulerService,SchedulerService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IHttpClientService, HttpClientService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<ICheckAuthService, CheckAuthService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<INavigationFromSchemeService, NavigationFromSchemeService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IGlobalSyncService, GlobalSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDbAdminService, DbAdminService>();
            // IDBService has no implementation type of its own. The factory resolves
            // IDbAdminService, itself a lazy singleton, so both interfaces hand out one and the
            // same DbAdminService object. The factory runs only on the first Resolve of
            // IDBService, so IDbAdminService must be registered by then, which the line above
            // ensures.
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDBService>(() => mvxIoCProvider.Resolve<IDbAdminService>());
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IMainLatestVersion, CyveRoMobileLatestVersion>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IMainSettings,MainSettings>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<ISettingsFactory, SettingsFactory>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<ITranslationsService, TranslationsService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IBackOfficeConfigService, BackOfficeConfigService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<ICurrentUserService, CurrentUserService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IAssetsService, AssetsService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IStoreService, StoreService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPartService, PartService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<ITechniciansService, TechniciansService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IIssuersService, IssuersService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<ICurrentConfigService, CurrentConfigService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<ICompatibilityService, CompatibilityService>();
            // Kept as a single shared instance, so every consumer that resolves
            // ICurrentEditingDocument sees the same object and whatever it currently holds.
            mvxIoCProvider.LazyConstructAndRegisterSingleton<ICurrentEditingDocument,CurrentEditingDocument>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IRecipientsService, RecipientsService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IWorkingRequestTypeService, WorkingRequestTypeService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IWorkOrderAdvancedFilterService, WorkOrderAdvancedFilterService>();
            // From here through the work-request block, each back-office entity gets up to four
            // registrations. Delta sync and paginated sync are lazy singletons, shared for the
            // app's lifetime. Comparison and sync-with-children are per-resolve types, fresh on
            // each resolve. A per-resolve service injected into one of the singletons stays the
            // single instance that singleton received. The paginated and sync-with-children
            // interfaces carry the entity and its per-item result type, for example BackOfficePart
            // with PartSyncItemResult.
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficePart>,PartDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficePart>,PartComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<BackOfficePart,PartSyncItemResult>,PartSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPaginatedSyncService<BackOfficePart,PartSyncItemResult>,PartPaginatedSyncService>();
            // Same four-registration stack for assets, paired with AssetSyncItemResult as the
            // per-item result of both the sync-with-children and the paginated services.
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficeAsset>,AssetDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeAsset>,AssetComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<BackOfficeAsset,AssetSyncItemResult>,AssetSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPaginatedSyncService<BackOfficeAsset,AssetSyncItemResult>,AssetPaginatedSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficeTechnician>, TechnicianDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeTechnician>, BackOfficeTechnicianComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<BackOfficeTechnician, TechnicianSyncItemResult>, TechnicianSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPaginatedSyncService<BackOfficeTechnician, TechnicianSyncItemResult>, TechnicianPaginatedSyncService>();
            // Issuers follow the same pattern. Their comparison service is a BackOffice-prefixed
            // class, as for technicians above and recipients below.
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficeIssuer>, IssuerDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeIssuer>, BackOfficeIssuerComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<BackOfficeIssuer, IssuerSyncItemResult>, IssuerSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPaginatedSyncService<BackOfficeIssuer, IssuerSyncItemResult>, IssuerPaginatedSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficeStore>, StoreDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeStore>, StoreComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<BackOfficeStore, StoreSyncItemResult>, StoreSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPaginatedSyncService<BackOfficeStore, StoreSyncItemResult>, StorePaginatedSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficeStorageLocation>, StorageLocationDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeStorageLocation>, StorageLocationComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<BackOfficeStorageLocation, StorageLocationSyncItemResult>, StorageLocationSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPaginatedSyncService<BackOfficeStorageLocation, StorageLocationSyncItemResult>, StorageLocationPaginatedSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficeRecipient>, RecipientDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeRecipient>, BackOfficeRecipientComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<BackOfficeRecipient, RecipientSyncItemResult>, RecipientSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPaginatedSyncService<BackOfficeRecipient, RecipientSyncItemResult>, RecipientPaginatedSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficeWorkingRequestType>, WorkingRequestTypeDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeWorkingRequestType>, WorkingRequestTypeComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<BackOfficeWorkingRequestType, WorkingRequestTypeSyncItemResult>, WorkingRequestTypeSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPaginatedSyncService<BackOfficeWorkingRequestType, WorkingRequestTypeSyncItemResult>,WorkingRequestTypePaginatedSyncService>();
            // The five asset reference entities from here on (brand, model, criticality, family,
            // state) are the types pinned to CyveRo.Mobile.Core.Models by the aliases at the top
            // of the file.
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficeAssetBrand>, AssetBrandDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeAssetBrand>, AssetBrandComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<BackOfficeAssetBrand, AssetBrandSyncItemResult>, AssetBrandSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPaginatedSyncService<BackOfficeAssetBrand, AssetBrandSyncItemResult>, AssetBrandPaginatedSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficeAssetModel>, AssetModelDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeAssetModel>, AssetModelComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<BackOfficeAssetModel, AssetModelSyncItemResult>, AssetModelSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPaginatedSyncService<BackOfficeAssetModel, AssetModelSyncItemResult>, AssetModelPaginatedSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficeAssetCriticality>, AssetCriticalityDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeAssetCriticality>, AssetCriticalityComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<BackOfficeAssetCriticality, AssetCriticalitySyncItemResult>, AssetCriticalitySyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPaginatedSyncService<BackOfficeAssetCriticality, AssetCriticalitySyncItemResult>, AssetCriticalityPaginatedSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficeAssetFamily>, AssetFamilyDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeAssetFamily>, AssetFamilyComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<BackOfficeAssetFamily, AssetFamilySyncItemResult>, AssetFamilySyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPaginatedSyncService<BackOfficeAssetFamily, AssetFamilySyncItemResult>, AssetFamilyPaginatedSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficeAssetState>, AssetStateDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeAssetState>, AssetStateComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<BackOfficeAssetState, AssetStateSyncItemResult>, AssetStateSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPaginatedSyncService<BackOfficeAssetState, AssetStateSyncItemResult>, AssetStatePaginatedSyncService>();
            // Asset intervention history leaves the pattern at its last step. Its paginated
            // service is registered under the dedicated
            // IAssetInterventionHistoryPaginatedSyncService interface, not
            // IPaginatedSyncService<,>, so consumers must resolve it through that interface.
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficeAssetInterventionHistory>, AssetInterventionHistoryDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeAssetInterventionHistory>, AssetInterventionHistoriyComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<BackOfficeAssetInterventionHistory, AssetInterventionHistorySyncItemResult>, AssetInterventionHistorySyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IAssetInterventionHistoryPaginatedSyncService, AssetInterventionHistoryPaginatedSyncService>();
            // Models here resolves through the enclosing CyveRo.Mobile.Core namespace, so the type
            // argument is CyveRo.Mobile.Core.Models.WorkOrder in all four work-order
            // registrations.
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<Models.WorkOrder>, WorkOrderDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<Models.WorkOrder>, WorkOrderComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<Models.WorkOrder, WorkOrderSyncItemResult>, WorkOrderSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPaginatedSyncService<Models.WorkOrder, WorkOrderSyncItemResult>, WorkOrderPaginatedSyncService>();
            // Work requests close this run of per-entity stacks, again with two lazy singletons
            // and two per-resolve types.
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficeWorkRequest>, WorkRequestDeltaSyncService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeWorkRequest>, WorkRequestComparisonService>();
            mvxIoCProvider.RegisterType<ISyncWithChildsService<BackOfficeWorkRequest, WorkRequestSyncItemResult>, WorkRequestSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IPaginatedSyncService<BackOfficeWorkRequest, WorkRequestSyncItemResult>, WorkRequestPaginatedSyncService>();
            // Most registrations from here on use RegisterType. Each Resolve constructs a new
            // instance and fills its constructor dependencies from this container, so state kept
            // in one instance is not seen by another consumer.
            mvxIoCProvider.RegisterType<IJsonParser, JsonParser>();
            mvxIoCProvider.RegisterType<IBackOfficeWS, BackOfficeWS>();
            mvxIoCProvider.RegisterType<IBackOfficeComFactory,BackOfficeComFactory>();
            mvxIoCProvider.RegisterType<ITypeToUrlService,TypeToUrlService>();
            mvxIoCProvider.RegisterType<IBackOfficeParametersService, BackOfficeParametersService>();
            mvxIoCProvider.RegisterType<ILogsService, LogsService>();
            mvxIoCProvider.RegisterType<IClearDataService, ClearDataService>();
            // Open generic mapping: any ITemplateService<T> without a closed registration of its
            // own resolves to TemplateService<T>. The next three lines register exact constructed
            // interfaces, so BodyDefaultValue, BodyRightDocument and SharedRightDocument get their
            // specialised services instead of the generic one.
            mvxIoCProvider.RegisterType(typeof(ITemplateService<>),typeof(TemplateService<>));
            mvxIoCProvider.RegisterType<ITemplateService<BodyDefaultValue>,BodyDefaultValueService>();
            mvxIoCProvider.RegisterType<ITemplateService<BodyRightDocument>, BodyRightDocumentService>();
            mvxIoCProvider.RegisterType<ITemplateService<SharedRightDocument>, SharedRightDocumentService>();
            mvxIoCProvider.RegisterType<IDefaultResourcesDownloader,DefaultResourcesDownloader>();
            mvxIoCProvider.RegisterType<IInventoryResourcesDownloader, InventoryResourcesDownloader>();
            mvxIoCProvider.RegisterType<IWOSyncWantedService, WOSyncWantedService>();
            // Both services are mapped only for the IMobileWorkOrderBaseViewModelProperties type
            // argument; this file provides no mapping for any other argument.
            mvxIoCProvider.RegisterType<IChooseActionMenuService<IMobileWorkOrderBaseViewModelProperties>,ChooseActionMenuService<IMobileWorkOrderBaseViewModelProperties>>();
            mvxIoCProvider.RegisterType<IStatementService<IMobileWorkOrderBaseViewModelProperties>, StatementServiceForBaseWorkOrderViewModel>();
            mvxIoCProvider.RegisterType<IUpgradeService, UpgradeService>();
            mvxIoCProvider.RegisterType<IAppInfoService, AppInfoService>();
            mvxIoCProvider.RegisterType<IFluentMigrationService, FluentMigrationService>();
            mvxIoCProvider.RegisterType<ISha512Service,Sha512Service>();
            mvxIoCProvider.RegisterType<IEmbeddedContentReader,EmbeddedContentReader>();
            mvxIoCProvider.RegisterType<IMigrationReader,MigrationReader>();
            mvxIoCProvider.RegisterType<IAddPhotoService,AddPhotoService>();
            mvxIoCProvider.RegisterType<ILatestVersionService, LatestVersionService>();
            mvxIoCProvider.RegisterType<IAuthenticationService, AuthenticationService>();
            mvxIoCProvider.RegisterType<ICultureAndGlobalizationService, CultureAndGlobalizationService > ();
            // Gives ITemplateService<InventoryState> an explicit closed mapping to the same
            // TemplateService<T> the open generic above would produce, so this type is pinned by
            // its exact interface.
            mvxIoCProvider.RegisterType<ITemplateService<InventoryState>, TemplateService<InventoryState>>();
            mvxIoCProvider.RegisterType<IMovementService, MovementService>();
            mvxIoCProvider.RegisterType<ISqlQueryHelperFactory, SqlQueryHelperFactory>();
            mvxIoCProvider.RegisterType<IXamarinEssentialsService,XamarinEssentialsService>();
            //Sync
            mvxIoCProvider.RegisterType<IAsyncWork, Sal.Scheduler.AsyncWork.AssetSyncWork>();
            // Each scheduler work is registered against the shared IAsyncWork interface. The
            // Sal.Scheduler.AsyncWork prefix binds the names to the classes in
            // CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork.
            mvxIoCProvider.RegisterType<IAsyncWork, Sal.Scheduler.AsyncWork.InventorySendWork>();
            mvxIoCProvider.RegisterType<IAsyncWork, Sal.Scheduler.AsyncWork.InventorySyncWork>();
            mvxIoCProvider.RegisterType<IAsyncWork, Sal.Scheduler.AsyncWork.PartSyncWork>();
            mvxIoCProvider.RegisterType<IAsyncWork, Sal.Scheduler.AsyncWork.StorageLocationSyncWork>();
            mvxIoCProvider.RegisterType<IAsyncWork, Sal.Scheduler.AsyncWork.StoreSyncWork>();
            mvxIoCProvider.RegisterType<IAsyncWork, Sal.Scheduler.AsyncWork.WorkOrderSendWork>();
            mvxIoCProvider.RegisterType<IAsyncWork, Sal.Scheduler.AsyncWork.WorkOrderSyncWork>();
            mvxIoCProvider.RegisterType<IAsyncWork, Sal.Scheduler.AsyncWork.WorkRequestSendWork>();
            mvxIoCProvider.RegisterType<IAsyncWork, Sal.Scheduler.AsyncWork.WorkRequestSyncWork>();
            //Sync works for workorder data
            mvxIoCProvider.RegisterType<IWOJobTaskComparisonService,WOJobTaskComparisonService>();
            // Comparison services for work-order child data, all per-resolve. The four file-like
            // types (WOJobTaskFile, WOFile, WReqBackOfficeFiles, WOSignature) share the generic
            // FileComparisonService<T>, closed over each type. The other types have dedicated
            // classes.
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<WorkOrderJobTask>,JobTaskTaskComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<WOJobTaskFile>, FileComparisonService<WOJobTaskFile>>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<MeterMobileAbstract>, MeterComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<WOFile>, FileComparisonService<WOFile>>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<WReqBackOfficeFiles>, FileComparisonService<WReqBackOfficeFiles>>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<WORelatedFile>, WORelatedFileComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<WOPart>, WOPartComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeResourceTechnicianMobile>, BackOfficeResourceTechnicianComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<WOSignature>, FileComparisonService<WOSignature>>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<TaskMobileAbstract>, TaskComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BodyDefaultValue>, BodyDefaultValueComparisonService>();
            // PartComparisonService<ResourcePart> is the generic class of that name. C# tells it
            // apart from the non-generic PartComparisonService mapped for BackOfficePart earlier
            // by its type-parameter count.
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<ResourcePart>, PartComparisonService<ResourcePart>>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<TaskResponse>, TaskResponseComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<Translation>, TranslationComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<User>, UserComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<WorkPriority>, WorkPriorityComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<WorkState>, WorkStateComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<WorkType>, WorkTypeComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<WorkTechno>, WorkTechnoComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<WorkRequestTitle>, WorkRequestTitleComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<Requester>, RequesterComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<Language>, LanguageComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<Body>, BodyComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BodyPriority>, BodyPriorityComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BodyRequester>, BodyRequesterComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BodyTechnology>, BodyTechnologyComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BodyWorkType>, BodyWorkTypeComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BodyAppWorkOrderState>, BodyAppWorkOrderStateComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<RightItem>, RightItemComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BodyRightDocument>, BodyRightDocumentComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<SharedRightDocument>, SharedRightDocumentComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<QuickAction>, QuickActionComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<ControlParam>, ControlParamComparisonService>();
            // JobTaskComparisonService<WorkOrderJob> is a generic class closed over WorkOrderJob.
            // It is separate from JobTaskTaskComparisonService, which serves WorkOrderJobTask.
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<WorkOrderJob>, JobTaskComparisonService<WorkOrderJob>>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeVersion>, BackOfficeVersionComparisonService>();
            //Notification
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<UserInWosLine>, UserInWosLineComparisonService>();
            // Pairs with the UserInWosLine mapping above. The sync services for both types appear
            // further down with the single-entity sync registrations.
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<WOAuthorizedState>, WOAuthorizedStateComparisonService>();
            //Inventory
            mvxIoCProvider.RegisterType<IInventoryComparisonService, InventoryComparisonService>();
            // Inventory comparison services use the generic IBackOfficeComparisonService<T>, next
            // to the separate IInventoryComparisonService registered just before.
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeInventoryPart>, BackOfficeInventoryPartComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<InventoryState>, InventoryStateComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<OperatingStatus>, OperatingStatusComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BodyOperatingStatus>, BodyOperatingStatusComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeRecipient>, BackOfficeRecipientComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<BackOfficeUnit>, UnitComparisonService>();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<JobTaskParameters>, JobTaskParametersComparisonService > ();
            mvxIoCProvider.RegisterType<IBackOfficeComparisonService<WRNewWorkRequestRecipient>, BackOfficeResourceRecipientComparisonService>();
            //Sync single
            mvxIoCProvider.RegisterType<ISyncService<BodyDefaultValue>, BodyDefaultValueSyncService>();
            // Single-entity sync services. FileSyncService<T> is closed over the same four file
            // types that use FileComparisonService<T> above: WOJobTaskFile, WOFile and
            // WReqBackOfficeFiles here, and WOSignature a few lines down.
            mvxIoCProvider.RegisterType<IWOJobTaskSyncService, WOJobTaskSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<WOJobTaskFile>, FileSyncService<WOJobTaskFile>>();
            mvxIoCProvider.RegisterType<ISyncService<WOFile>, FileSyncService<WOFile>>();
            mvxIoCProvider.RegisterType<ISyncService<WReqBackOfficeFiles>, FileSyncService<WReqBackOfficeFiles>>();
            mvxIoCProvider.RegisterType<ISyncService<WORelatedFile>, WORelatedFileSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<MeterMobileAbstract>, MeterSyncService>();
            // The sync mapping here is keyed on BackOfficeResourcePart, while the comparison
            // mapping above for WOPartComparisonService is keyed on WOPart. A consumer must
            // resolve each by the type argument it was registered with.
            mvxIoCProvider.RegisterType<ISyncService<BackOfficeResourcePart>, WOPartSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<BackOfficeResourceTechnicianMobile>, BackOfficeTechnicianSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<WOSignature>, FileSyncService<WOSignature>>();
            mvxIoCProvider.RegisterType<ISyncService<TaskMobileAbstract>, TaskSyncService>();
            mvxIoCProvider.RegisterType<IWorkOrderToWorkReportSyncService, WorkOrderToWorkReportSyncService>();
            // These two lines use the two-argument form of ISyncService, so they resolve only when
            // both type arguments match exactly. The BackOfficeInventory/InventoryReport mapping
            // below uses the same form.
            mvxIoCProvider.RegisterType<ISyncService<WOPart, WRPart>, WRPartSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<WOTechnician, WRTechnician>, WRTechnicianSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<TaskResponse>, TaskResponseSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<Translation>, TranslationSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<WorkRequestTitle>, WorkRequestTitleSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<User>, UserSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<WorkPriority>, WorkPrioritySyncService>();
            mvxIoCProvider.RegisterType<ISyncService<WorkState>, WorkStateSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<WorkType>, WorkTypeSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<WorkTechno>, WorkTechnoSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<Requester>, RequesterSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<Language>, LanguageSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<BackOfficeVersion>, BackOfficeVersionSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<Body>, BodySyncService>();
            mvxIoCProvider.RegisterType<ISyncService<BodyPriority>, BodyPrioritySyncService>();
            mvxIoCProvider.RegisterType<ISyncService<BodyRequester>, BodyRequesterSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<BodyTechnology>, BodyTechnologySyncService>();
            mvxIoCProvider.RegisterType<ISyncService<BodyWorkType>, BodyWorkTypeSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<BodyAppWorkOrderState>, BodyAppWorkOrderStateSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<RightItem>, RightItemSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<BodyRightDocument>, BodyRightDocumentSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<SharedRightDocument>, SharedRightDocumentSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<QuickAction>, QuickActionSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<ControlParam>, ControlParamSyncService>();
            // JobTaskSyncService<WorkOrderJob> is a generic class closed over WorkOrderJob,
            // mirroring the comparison mapping for the same type.
            mvxIoCProvider.RegisterType<ISyncService<WorkOrderJob>, JobTaskSyncService<WorkOrderJob>>();
            mvxIoCProvider.RegisterType<IWorkReportFromWorkOrderService, WorkReportFromWorkOrderService>();
            mvxIoCProvider.RegisterType<ISyncService<UserInWosLine>, UserInWosLineSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<WOAuthorizedState>, WOAuthorizedStateSyncService>();
            // Another two-argument ISyncService mapping, keyed on BackOfficeInventory together
            // with InventoryReport.
            mvxIoCProvider.RegisterType<ISyncService<BackOfficeInventory, InventoryReport>, BackOfficeInventoryToReportSyncService>();
            mvxIoCProvider.RegisterType<IInventorySyncService, InventorySyncService>();
            mvxIoCProvider.RegisterType<ISyncService<BackOfficeInventoryPart>, BackOfficeInventoryPartSyncService>();
            mvxIoCProvider.RegisterType<IReportFromBackOfficeInventoryService, ReportFromBackOfficeInventoryService>();
            mvxIoCProvider.RegisterType<ISyncService<InventoryState>, InventoryStateSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<OperatingStatus>, OperatingStatusSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<BodyOperatingStatus>, BodyOperatingStatusSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<BackOfficeUnit>, UnitSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<JobTaskParameters>, JobTaskParametersSyncService>();
            mvxIoCProvider.RegisterType<ISyncService<WRNewWorkRequestRecipient>, BackOfficeRecipientSyncService>();
            mvxIoCProvider.RegisterType<ICustomFieldService,CustomFieldService>();
            mvxIoCProvider.RegisterType<IBaseMobileService, BaseMobileService>();
            // The two IsDirty services are per-resolve, like the rest of this group, so no
            // instance is shared between callers.
            mvxIoCProvider.RegisterType<IBackOfficeWorkOrderIsDirtyService, BackOfficeWorkOrderIsDirtyService>();
            mvxIoCProvider.RegisterType<IInventoryIsDirtyService, InventoryIsDirtyService>();
            // The federation login services are lazy singletons, so the factory and both protocol
            // services are single shared instances. ADFS and OIDC each get their own closed
            // IFederationService<TInfo, FederationLogonResult>, with a different info type but the
            // same result type.
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IFederationServiceFactory,FederationServiceFactory>();
            // The Sal.Federation prefix binds AdfsService to the class in
            // CyveRo.Mobile.Core.Sal.Federation.
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IFederationService<AdfsInfo, FederationLogonResult>, Sal.Federation.AdfsService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IFederationService<OidcInfo, FederationLogonResult>, OidcService>();
            // Binds the Microsoft.Extensions.Logging ILoggerProvider interface to
            // FederationLoggerProvider, so any consumer that resolves a logger provider from this
            // container gets that one shared instance.
            mvxIoCProvider.LazyConstructAndRegisterSingleton<ILoggerProvider,FederationLoggerProvider>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IWorkOrderSpentTimeService, WorkOrderSpentTimeService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IAppWorkOrderService, AppWorkOrderService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IWorkOrderService, WorkOrderService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IBoiSyncService, BoiSyncService>();
            // Inventory gets only a delta sync singleton here, not the four-registration paginated
            // stack used for parts, assets and the other entities above.
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDeltaSyncService<BackOfficeInventory>, BackOfficeInventoryDeltaSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IWReqSyncService, WReqSyncService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<ITaskResponseService, TaskResponseService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IWorkRequestTitleService, WorkRequestTitleService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<INotificationsService, NotificationsService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<INewControlService, NewControlService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IDownloadFileService, DownloadFileService>();
            mvxIoCProvider.LazyConstructAndRegisterSingleton<IAsyncWorkFactoryService, AsyncWorkFactoryService>();
            // Every other singleton in this method is lazy, but ConstructAndRegisterSingleton
            // builds SyncInfoService right here and resolves its constructor dependencies
            // immediately. Keeping it last means everything above is already mapped. Moving it
            // earlier could make construction fail with an unregistered dependency.
            mvxIoCProvider.ConstructAndRegisterSingleton<ISyncInfoService, SyncInfoService>();
        }

        /// <summary>
        /// Registration must run before RegisterCustomAppStart, so the container is already filled
        /// when MvvmCross later resolves and runs the app start.
        /// </summary>
        public override void Initialize()
        {
            RegisterDependencies(Mvx.IoCProvider);
            // The catch rethrows with a bare throw, which keeps the original stack trace, so a
            // failure here reaches the caller of Initialize unchanged.
            try
            {
                // Makes InitAppService the app start that MvvmCross resolves and runs when the
                // application starts; it is not started on this line.
                RegisterCustomAppStart<InitAppService>();
            }
            catch
            {
                throw;
            }
        }
    }
}
