/*
 * Downloads the app's reference data from the back office by running one sync call per injected
 * service. SyncDefaultResourcesAsync builds a list of deferred sync calls and adds optional ones
 * according to the web service parameter flags. It then runs the list in groups: the calls in a
 * group run in parallel, and the groups run one after another. When all groups finish, the current
 * user is reset and loaded again, and translations are synced last. Any failure is logged and
 * rethrown, which stops the remaining steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.PaginatedSync.AssetBrands;
using CyveRo.Mobile.Core.Sal.PaginatedSync.AssetCriticalities;
using CyveRo.Mobile.Core.Sal.PaginatedSync.AssetFamilies;
using CyveRo.Mobile.Core.Sal.PaginatedSync.AssetModels;
using CyveRo.Mobile.Core.Sal.PaginatedSync.AssetStates;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Issuers;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Recipients;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Technicians;
using CyveRo.Mobile.Core.Sal.PaginatedSync.WorkingRequestTypes;
using MvvmCross.Logging;

#nullable disable
namespace CyveRo.Mobile.Core.Sal
{
  /// <summary>
  /// Holds one sync service per reference data type. Template services sync without a cancellation
  /// token, while paginated services receive the caller's token.
  /// </summary>
  public class DefaultResourcesDownloader : IDefaultResourcesDownloader
  {
    private readonly ITemplateService<WorkPriority> prioritiesService;
    private readonly ITemplateService<Requester> requestersService;
    private readonly ITemplateService<WorkTechno> technosService;
    private readonly ITemplateService<WorkType> typesService;
    private readonly ITemplateService<WorkState> statesService;
    private readonly ITemplateService<RightItem> rightsService;
    private readonly ITemplateService<BodyRightDocument> bodyRightsDocumentService;
    private readonly ITemplateService<SharedRightDocument> sharedRightsDocumentService;
    private readonly ITemplateService<QuickAction> quickActionService;
    private readonly ITemplateService<ControlParam> controlsService;
    /// <summary>
    /// Translations are synced on their own after all other data.
    /// </summary>
    private readonly ITranslationsService transService;
    /// <summary>
    /// Reset and loaded again only after every reference sync has succeeded.
    /// </summary>
    private readonly ICurrentUserService currentUserService;
    private readonly ITemplateService<Body> bodiesService;
    private readonly ITemplateService<BodyDefaultValue> bodiesDefaultValueService;
    private readonly ITemplateService<BodyPriority> bodiesPriorityService;
    private readonly ITemplateService<BodyRequester> bodiesRequesterService;
    private readonly ITemplateService<BodyTechnology> bodiesTechnoService;
    private readonly ITemplateService<BodyWorkType> bodiesWorkTypeService;
    private readonly ITemplateService<BodyAppWorkOrderState> bodiesAppWorkOrderStateService;
    private readonly ITaskResponseService taskResponseService;
    private readonly ITemplateService<WorkRequestTitle> workRequestTitleService;
    /// <summary>
    /// Supplies the web service parameters whose flags choose the optional downloads.
    /// </summary>
    private readonly IBackOfficeParametersService backOfficeParametersService;
    /// <summary>
    /// Paginated services are the only ones that get the cancellation token in
    /// SyncDefaultResourcesAsync.
    /// </summary>
    private readonly IPaginatedSyncService<BackOfficeIssuer, IssuerSyncItemResult> issuerService;
    private readonly IPaginatedSyncService<BackOfficeTechnician, TechnicianSyncItemResult> technicianService;
    private readonly IPaginatedSyncService<BackOfficeRecipient, RecipientSyncItemResult> recipientService;
    private readonly ITemplateService<BodyOperatingStatus> bodiesOperatingStatusService;
    private readonly ITemplateService<OperatingStatus> operatingStatusService;
    private readonly ITemplateService<BackOfficeUnit> unitService;
    private readonly IPaginatedSyncService<BackOfficeWorkingRequestType, WorkingRequestTypeSyncItemResult> workingRequestTypeService;
    /// <summary>
    /// Receives any exception raised during the sync before it is rethrown.
    /// </summary>
    private readonly IMvxLog mvxLog;
    private readonly ITemplateService<JobTaskParameters> jobTaskParameterService;
    private readonly IPaginatedSyncService<BackOfficeAssetBrand, AssetBrandSyncItemResult> assetBrandService;
    private readonly IPaginatedSyncService<BackOfficeAssetModel, AssetModelSyncItemResult> assetModelService;
    private readonly IPaginatedSyncService<BackOfficeAssetFamily, AssetFamilySyncItemResult> assetFamilyService;
    private readonly IPaginatedSyncService<BackOfficeAssetCriticality, AssetCriticalitySyncItemResult> assetCriticalityService;
    private readonly IPaginatedSyncService<BackOfficeAssetState, AssetStateSyncItemResult> assetStateService;

    /// <summary>
    /// Only stores its dependencies; no sync work starts here.
    /// </summary>
    public DefaultResourcesDownloader(
      ITemplateService<WorkPriority> prioritiesService,
      ITemplateService<Requester> requestersService,
      ITemplateService<WorkTechno> technosService,
      ITemplateService<WorkType> typesService,
      ITemplateService<WorkState> statesService,
      ITemplateService<RightItem> rightsService,
      ITemplateService<BodyRightDocument> bodyRightsDocumentService,
      ITemplateService<SharedRightDocument> sharedRightsDocumentService,
      ITemplateService<ControlParam> controlsService,
      ITemplateService<Body> bodiesService,
      ITemplateService<BodyDefaultValue> bodiesDefaultValueService,
      ITemplateService<BodyPriority> bodiesPriorityService,
      ITemplateService<BodyRequester> bodiesRequesterService,
      ITemplateService<BodyTechnology> bodiesTechnoService,
      ITemplateService<BodyWorkType> bodiesWorkTypeService,
      ITemplateService<BodyAppWorkOrderState> bodiesAppWorkOrderStateService,
      ITemplateService<WorkRequestTitle> workRequestTitleService,
      ITaskResponseService taskResponseService,
      ITranslationsService transService,
      IBackOfficeParametersService backOfficeParametersService,
      ICurrentUserService currentuserservice,
      ITemplateService<QuickAction> quickActionService,
      IPaginatedSyncService<BackOfficeIssuer, IssuerSyncItemResult> issuerService,
      IPaginatedSyncService<BackOfficeTechnician, TechnicianSyncItemResult> technicianService,
      IPaginatedSyncService<BackOfficeRecipient, RecipientSyncItemResult> recipientService,
      ITemplateService<BodyOperatingStatus> bodiesOperatingStatusService,
      ITemplateService<OperatingStatus> operatingStatusService,
      ITemplateService<BackOfficeUnit> unitService,
      IPaginatedSyncService<BackOfficeWorkingRequestType, WorkingRequestTypeSyncItemResult> workingRequestTypeService,
      ITemplateService<JobTaskParameters> jobTaskParameterService,
      IPaginatedSyncService<BackOfficeAssetBrand, AssetBrandSyncItemResult> assetBrandService,
      IPaginatedSyncService<BackOfficeAssetModel, AssetModelSyncItemResult> assetModelService,
      IPaginatedSyncService<BackOfficeAssetFamily, AssetFamilySyncItemResult> assetFamilyService,
      IPaginatedSyncService<BackOfficeAssetCriticality, AssetCriticalitySyncItemResult> assetCriticalityService,
      IPaginatedSyncService<BackOfficeAssetState, AssetStateSyncItemResult> assetStateService,
      IMvxLogProvider mvxLogProvider)
    {
      this.prioritiesService = prioritiesService;
      this.requestersService = requestersService;
      this.technosService = technosService;
      this.statesService = statesService;
      this.typesService = typesService;
      this.rightsService = rightsService;
      this.bodyRightsDocumentService = bodyRightsDocumentService;
      this.sharedRightsDocumentService = sharedRightsDocumentService;
      this.quickActionService = quickActionService;
      this.controlsService = controlsService;
      this.transService = transService;
      this.currentUserService = currentuserservice;
      this.bodiesService = bodiesService;
      this.bodiesDefaultValueService = bodiesDefaultValueService;
      this.bodiesPriorityService = bodiesPriorityService;
      this.bodiesRequesterService = bodiesRequesterService;
      this.bodiesTechnoService = bodiesTechnoService;
      this.bodiesWorkTypeService = bodiesWorkTypeService;
      this.bodiesAppWorkOrderStateService = bodiesAppWorkOrderStateService;
      this.taskResponseService = taskResponseService;
      this.workRequestTitleService = workRequestTitleService;
      this.backOfficeParametersService = backOfficeParametersService;
      this.issuerService = issuerService;
      this.technicianService = technicianService;
      this.recipientService = recipientService;
      this.bodiesOperatingStatusService = bodiesOperatingStatusService;
      this.operatingStatusService = operatingStatusService;
      this.unitService = unitService;
      this.workingRequestTypeService = workingRequestTypeService;
      this.jobTaskParameterService = jobTaskParameterService;
      this.assetBrandService = assetBrandService;
      this.assetCriticalityService = assetCriticalityService;
      this.assetModelService = assetModelService;
      this.assetFamilyService = assetFamilyService;
      this.assetStateService = assetStateService;
      // The logger is named after the runtime type, so a derived class logs under its own name.
      this.mvxLog = mvxLogProvider.GetLogFor(this.GetType().Name);
    }

    /// <summary>
    /// Syncs every reference data set, then refreshes the current user and translations. The token
    /// reaches only the paginated syncs and is not checked between groups, so how quickly a
    /// cancellation takes effect depends on those services.
    /// </summary>
    public async Task SyncDefaultResourcesAsync(CancellationToken cancellationToken)
    {
      try
      {
        // The entries are lambdas rather than tasks, so nothing starts while the list is built;
        // each call begins only when its group runs below. The list order decides which calls
        // share a group.
        List<Func<Task>> taskFuncs = new List<Func<Task>>()
        {
          (() => this.prioritiesService.SyncItemsAsync()),
          (() => this.requestersService.SyncItemsAsync()),
          (() => this.technosService.SyncItemsAsync()),
          (() => this.statesService.SyncItemsAsync()),
          (() => this.typesService.SyncItemsAsync()),
          (() => this.rightsService.SyncItemsAsync()),
          (() => this.bodyRightsDocumentService.SyncItemsAsync()),
          (() => this.sharedRightsDocumentService.SyncItemsAsync()),
          (() => this.quickActionService.SyncItemsAsync()),
          (() => this.controlsService.SyncItemsAsync()),
          (() => this.bodiesService.SyncItemsAsync()),
          (() => this.bodiesDefaultValueService.SyncItemsAsync()),
          (() => this.bodiesPriorityService.SyncItemsAsync()),
          (() => this.bodiesRequesterService.SyncItemsAsync()),
          (() => this.bodiesTechnoService.SyncItemsAsync()),
          (() => this.bodiesWorkTypeService.SyncItemsAsync()),
          (() => this.bodiesAppWorkOrderStateService.SyncItemsAsync()),
          (() => this.technicianService.SyncItems(cancellationToken)),
          (() => this.issuerService.SyncItems(cancellationToken)),
          (() => this.taskResponseService.SyncItemsAsync()),
          (() => this.recipientService.SyncItems(cancellationToken))
        };
        // Read once per run, before any sync starts. With every flag false the list holds 25
        // calls: the 21 above plus units, families, criticalities and states. With every flag true
        // it holds 32.
        WebServicesParameters wsParameters = this.backOfficeParametersService.GetWebServicesParameters();
        // Job task parameters are downloaded only when their flag is set.
        if (wsParameters.DownloadJobTaskParameters)
          taskFuncs.Add((() => this.jobTaskParameterService.SyncItemsAsync()));
        if (wsParameters.DownloadWorkRequestTitle)
          taskFuncs.Add((() => this.workRequestTitleService.SyncItemsAsync()));
        // Operating statuses and their body links are added together under one flag.
        if (wsParameters.DownloadOperatingStatus)
        {
          taskFuncs.Add((() => this.operatingStatusService.SyncItemsAsync()));
          taskFuncs.Add((() => this.bodiesOperatingStatusService.SyncItemsAsync()));
        }
        // Working request types are paginated, so this optional entry also receives the token.
        if (wsParameters.DownloadWorkingRequestTypes)
          taskFuncs.Add((() => this.workingRequestTypeService.SyncItems(cancellationToken)));
        // Units and asset families, criticalities and states are downloaded whatever the flags
        // say.
        taskFuncs.Add((() => this.unitService.SyncItemsAsync()));
        taskFuncs.Add((() => this.assetFamilyService.SyncItems(cancellationToken)));
        taskFuncs.Add((() => this.assetCriticalityService.SyncItems(cancellationToken)));
        taskFuncs.Add((() => this.assetStateService.SyncItems(cancellationToken)));
        // Brands and models are added together under one flag.
        if (wsParameters.DownloadAssetBrandAndModel)
        {
          taskFuncs.Add((() => this.assetBrandService.SyncItems(cancellationToken)));
          taskFuncs.Add((() => this.assetModelService.SyncItems(cancellationToken)));
        }
        // Split, called with 2, breaks the list into groups. The calls in a group start together,
        // and Task.WhenAll waits for all of them before the next group begins. If any call in a
        // group fails, WhenAll rethrows after the whole group has completed, and later groups
        // never run.
        foreach (List<Func<Task>> taskFuncGroup in taskFuncs.Split<Func<Task>>(2))
          await (Task.WhenAll(taskFuncGroup.Select<Func<Task>, Task>(x => x())));
        // Reached only after every group has succeeded, so a failed sync leaves the current user
        // and translations untouched.
        this.currentUserService.ResetCurrentUser();
        await this.currentUserService.LoadAsync();
        // Translations run alone at the end rather than inside a parallel group.
        await this.transService.SyncItemsAsync();
      }
      catch (Exception ex)
      {
        // Logs the exception with its message. Then throw; rethrows the same exception with its
        // original stack trace, so the caller still sees the failure.
        this.mvxLog.Error(ex, ex.Message, Array.Empty<object>());
        throw;
      }
    }
  }
}
