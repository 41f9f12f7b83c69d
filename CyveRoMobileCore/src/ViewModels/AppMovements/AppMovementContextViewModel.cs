/*
 * Holds the context of an app movement: work order, cost center, equipment asset, component and
 * work type. Values are stored as ids and reference codes on AppMvt, and cached BackOfficeAsset
 * objects are kept for the three asset levels. The constructor fixes visibility and read-only
 * flags from the back-office movement parameters, and InitializeChild reloads the cached objects
 * from the stored ids. Picks go through search pages reached by navigation, then
 * RefreshCostCenterComponent keeps the hierarchy consistent: a cost center drops an asset whose
 * parent differs, an asset pulls in its parent cost center and re-resolves the component, and a
 * component fills in an empty asset. Choosing a work order copies its asset, component and type
 * and locks those fields until it is cleared.
 */
using DMA.Common.Enums;
using DMA.Common.ModelsAbstractClass;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Assets;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using static CyveRo.Mobile.Core.ViewModels.Assets.AssetSearchViewModel;
using static CyveRo.Mobile.Core.ViewModels.WorkOrders.WorkOrderSearchViewModel;

namespace CyveRo.Mobile.Core.ViewModels.AppMovements
{
  /// <summary>
  /// Two layers of state coexist: AppMvt holds the ids and reference texts, while three
  /// BackOfficeAsset fields cache picked objects. The ...Selected properties test the cached
  /// objects and the ...Name properties read AppMvt, so typed text can exist with no selection.
  /// </summary>
  public class AppMovementContextViewModel : AppMovementChildViewModel, IAssetSearch
  {
    #region Fields

    private  readonly IAssetsService assetsService;
    private  readonly IBackOfficeParametersService backOfficeParametersService;
    /// <summary>
    /// Sentinel first entry of Types. WOType returns it when no work type is set or the stored one
    /// is unknown, and choosing it writes an empty RefWorkType. Comparisons with it go by Id.
    /// </summary>
    private static readonly WorkType EmptyType = new WorkType { Id = "ABCD" };
    private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
    /// <summary>
    /// Cached selections; null means nothing was picked from a list, even when AppMvt still carries
    /// typed reference text.
    /// </summary>
    private BackOfficeAsset asset;
    private BackOfficeAsset component;
    private BackOfficeAsset costCenter;
    private readonly IMvxNavigationService navigationService;
    private readonly ITranslationsService transService;
    /// <summary>
    /// Asset parameter read once in the constructor and forwarded to the asset search page; the
    /// work order search passes true instead.
    /// </summary>
    private bool isVerifyItemExist;

    private IMvxAsyncCommand clearAssetCommand;

    private IMvxAsyncCommand clearComponentCommand;

    private IMvxAsyncCommand clearCostCenterCommand;

    private IMvxAsyncCommand clearWorkOrderCommand;

    private IMvxAsyncCommand selectAssetCommand;

    private IMvxAsyncCommand selectComponentCommand;

    private IMvxAsyncCommand selectCostCenterCommand;
    private IMvxAsyncCommand selectWorkOrderCommand;

    /// <summary>
    /// Kept in step with the selected equipment's ParentId and emptied when the asset is cleared.
    /// </summary>
    private string assetParentId;
    #endregion

    #region Properties

    /// <summary>
    /// Set once in the constructor; no setter exists, so they keep those values for the view
    /// model's lifetime.
    /// </summary>
    private bool
      assetReadOnly,
      assetVisible,
      btReadOnly,
      btVisible,
      componentReadOnly,
      componentVisible,
      costCenterReadOnly,
      costCenterVisible,
      workTypeVisible;

    /// <summary>
    /// Local halves of the ...Enabled properties; the public getters also require ViewIsEnabled.
    /// </summary>
    private bool
      assetEnabled,
      componentEnabled,
      costCenterEnabled,
      workOrderEnabled,
      workTypeEnabled;

    #endregion

    #region Constructors
    /// <summary>
    /// Work order, asset, component and work type visibility needs both the parameter and a
    /// movement type other than StockOutput, while cost center visibility follows the parameter
    /// alone. Example: DisplayAsset true on a StockOutput movement gives AssetVisible false. AppMvt
    /// is read here, so it has to be available once the base constructor returns.
    /// </summary>
    public AppMovementContextViewModel (
      ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument, ITranslationsService transService, 
      IMvxNavigationService navigationService, IMvxLogProvider mvxLogProvider, IBackOfficeParametersService backOfficeParametersService, 
      IAssetsService assetsService, INewControlService newControlService, ICultureAndGlobalizationService cultureAndGlobalizationService) 
      : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
    {
      this.navigationService = navigationService;
      this.transService = transService;
      this.assetsService = assetsService;
      this.backOfficeParametersService = backOfficeParametersService;
      this.cultureAndGlobalizationService = cultureAndGlobalizationService;

      var param = this.backOfficeParametersService.GetMovementsParameters();
      btVisible = param.DisplayBT && AppMvt.MovementType != AppMovementType.StockOutput;
      costCenterVisible = param.DisplayCostCenter;
      assetVisible = param.DisplayAsset && AppMvt.MovementType != AppMovementType.StockOutput;
      componentVisible  = param.DisplayComponent && AppMvt.MovementType != AppMovementType.StockOutput;
      workTypeVisible = param.DisplayWorkType && AppMvt.MovementType != AppMovementType.StockOutput;

      btReadOnly = param.BTReadOnly;
      costCenterReadOnly = param.CostCenterReadOnly;
      assetReadOnly = param.AssetReadOnly;
      componentReadOnly = param.ComponentReadOnly;

      isVerifyItemExist = this.backOfficeParametersService.GetAssetParameters().IsVerifyItemExist;

      // All fields start editable; RefreshFromWorkOrder later turns off the four that are not the
      // work order.
      WorkOrderEnabled = true;
      CostCenterEnabled = true;
      AssetEnabled = true;
      ComponentEnabled = true;
      WorkTypeEnabled = true;
    }

    /// <summary>
    /// Rebuilds the cached objects from ids already saved on AppMvt so FullText and Selected
    /// reflect them; empty ids leave the fields null.
    /// </summary>
    public override async Task InitializeChild()
    {
      if (!string.IsNullOrEmpty(AppMvt.AssetId)) asset = await assetsService.GetAssetLight(AppMvt.AssetId);
      if (!string.IsNullOrEmpty(AppMvt.ComponentId)) component = await assetsService.GetAssetLight(AppMvt.ComponentId);
      if (!string.IsNullOrEmpty(AppMvt.CostCenterId)) costCenter = await assetsService.GetAssetLight(AppMvt.CostCenterId);
    }

    #endregion

    #region Autocomplete

    /// <summary>
    /// Shows the formatted code and designation when an asset object is cached, otherwise the raw
    /// reference. Edits are ignored while an asset is selected; otherwise they go to AssetName, so
    /// typing free text never sets an AssetId.
    /// </summary>
    public string AssetFullText
    {
      get
      {
        if (asset != null) return cultureAndGlobalizationService.GetFullTextWhenObjectSelected(asset.Code, asset.Designation);

        return AppMvt?.RefAsset ?? string.Empty;
      }
      set
      {
        if (asset == null) AssetName = value;
      }
    }

    /// <summary>
    /// Each set empties AssetId, detaching any id from the typed reference. The cached asset object
    /// is not touched here. RefreshFromWorkOrder sets this and then runs AffectBackOfficeAsset,
    /// which puts the id back.
    /// </summary>
    public string AssetName
    {
      get { return AppMvt != null ? AppMvt.RefAsset : string.Empty; }
      set
      {
        if (AppMvt != null)
        {
          AppMvt.AssetId = string.Empty;
          AppMvt.RefAsset = value;

          RaiseAssetChange();

          ParentNeedUpdate();
        }
      }
    }

    /// <summary>
    /// Same pattern as AssetFullText, applied to the component.
    /// </summary>
    public string ComponentFullText
    {
      get
      {
        if (component != null) return cultureAndGlobalizationService.GetFullTextWhenObjectSelected(component.Code, component.Designation);

        return AppMvt?.RefComponent ?? string.Empty;
      }
      set
      {
        if (component == null) ComponentName = value;
      }
    }

    /// <summary>
    /// Every set empties ComponentId; RefreshComponentFromAsset restores it when the resolved code
    /// is unchanged.
    /// </summary>
    public string ComponentName
    {
      get { return AppMvt.RefComponent; }
      set
      {
        AppMvt.ComponentId = string.Empty;
        AppMvt.RefComponent = value;

        RaiseComponentChange();

        ParentNeedUpdate();
      }
    }

    /// <summary>
    /// Same pattern as AssetFullText, applied to the cost center.
    /// </summary>
    public string CostCenterFullText
    {
      get
      {
        if (costCenter !=  null) return cultureAndGlobalizationService.GetFullTextWhenObjectSelected(costCenter.Code, costCenter.Designation);

        return AppMvt?.RefCostCenter ?? string.Empty;
      }
      set
      {
        if (costCenter == null) CostCenterName = value;
      }
    }

    public string CostCenterName
    {
      get { return AppMvt != null ? AppMvt.RefCostCenter : string.Empty; }
      set
      {
        if (AppMvt != null)
        {
          AppMvt.CostCenterId = string.Empty;
          AppMvt.RefCostCenter = value;

          RaiseCostCenterChange();

          ParentNeedUpdate();
        }
      }
    }

    /// <summary>
    /// Builds a new list on every read: EmptyType first, then only authorized types sorted by
    /// Value. With no MovementService types the list holds just EmptyType.
    /// </summary>
    public List<WorkType> Types
    {
      get
      {
        var ret = new List<WorkType> { EmptyType };
        if (MovementService.Types != null) ret.AddRange(MovementService.Types.Where(x => x.IsAuthorized).OrderBy(o => o.Value));
        return ret;
      }
    }

    /// <summary>
    /// Required is raised too because WorkOrderRequired depends on whether this text is empty.
    /// </summary>
    public string WorkOrderName
    {
      get { return AppMvt != null ? AppMvt.RefWorkOrder : string.Empty; }
      set
      {
        if (AppMvt != null)
        {
          AppMvt.RefWorkOrder = value; 
          RaisePropertyChanged(() => WorkOrderName);
          RaisePropertyChanged(() => WorkOrderRequired);
          RaisePropertyChanged(() => Required);

          ParentNeedUpdate();
        }
      }
    }

    /// <summary>
    /// The getter searches all of MovementService.Types, authorized or not, and falls back to
    /// EmptyType for an unknown id. Setting EmptyType or null stores an empty string.
    /// </summary>
    public WorkType WOType
    {
      get
      {
        if (AppMvt == null || string.IsNullOrEmpty(AppMvt.RefWorkType)) return EmptyType;
        return MovementService.Types?.FirstOrDefault(x => x.Id == AppMvt.RefWorkType) ?? EmptyType;
      }
      set
      {
        if (AppMvt != null) 
        {
          if (value != null) AppMvt.RefWorkType = value.Id != EmptyType.Id ? value.Id : string.Empty;
          else AppMvt.RefWorkType = string.Empty;

          RaisePropertyChanged(() => WOType);
          RaisePropertyChanged(() => WOTypeRequired);
          ParentNeedUpdate();
        }
      }
    }

    #endregion

    #region Labels

    public string AssetLabel
    {
      get { return transService.GetLabel(Label.Equipment); }
    }

    public string ComponentCodeLabel
    {
      get { return transService.GetLabel(Label.ComponentCode); }
    }

    public string CostCenterCodeLabel
    {
      get { return transService.GetLabel(Label.CostCenterCode); }
    }

    public string TypeLabel
    {
      get { return transService.GetLabel(Label.Type); }
    }

    /// <summary>
    /// ToUpper uses the current culture's casing rules.
    /// </summary>
    public override string ViewTitle
    {
      get { return transService.GetLabel(Label.Context).ToUpper(); }
    }

    public string WorkOrderLabel
    {
      get { return transService.GetLabel(Label.BonTravailId); }
    }

    #endregion

    #region Commands

    /// <summary>
    /// Each command is created on first read and cached in its field, so later reads return the
    /// same instance.
    /// </summary>
    public IMvxAsyncCommand ClearAssetCommand => clearAssetCommand ?? (clearAssetCommand = new MvxAsyncCommand(ClearAsset));

    public IMvxAsyncCommand ClearComponentCommand => clearComponentCommand ?? (clearComponentCommand = new MvxAsyncCommand(ClearComponent));

    public IMvxAsyncCommand ClearCostCenterCommand => clearCostCenterCommand ?? (clearCostCenterCommand = new MvxAsyncCommand(ClearCostCenter));

    public IMvxAsyncCommand ClearWorkOrderCommand => clearWorkOrderCommand ?? (clearWorkOrderCommand = new MvxAsyncCommand(ClearWorkOrder));

    public IMvxAsyncCommand SelectAssetCommand => selectAssetCommand ?? (selectAssetCommand = new MvxAsyncCommand(SelectAsset));

    public IMvxAsyncCommand SelectComponentCommand => selectComponentCommand ?? (selectComponentCommand = new MvxAsyncCommand(SelectComponent));

    public IMvxAsyncCommand SelectCostCenterCommand => selectCostCenterCommand ?? (selectCostCenterCommand = new MvxAsyncCommand(SelectCostCenter));

    public IMvxAsyncCommand SelectWorkOrderCommand => selectWorkOrderCommand ?? (selectWorkOrderCommand = new MvxAsyncCommand(SelectWorkOrder));

    #endregion

    #region Methods
    /// <summary>
    /// Stores the picked object in the slot for entityType, then cascades by type. A cost center
    /// runs RefreshCostCenter; an equipment loads its ParentId as the cost center, then passes
    /// ComponentName through the component lookup; a component fills in the asset when none is set.
    /// Example: picking equipment whose ParentId is cost center X replaces the current cost center
    /// with X.
    /// </summary>
    public async Task RefreshCostCenterComponent(BackOfficeAsset asset, string ParentId, EntityType entityType)
    {
      AffectBackOfficeAsset(asset, entityType);

      switch (entityType)
      {
        case EntityType.CostCenter:
          await RefreshCostCenter();
          break;
        case EntityType.Equipment:
          // ParentId is fetched by id; when nothing is found the previous cost center stays.
          await AffectBackOfficeAsset(ParentId, EntityType.CostCenter);
          await RefreshComponentFromAsset();
          break;
        case EntityType.Component:
          await RefreshAssetFromComponent(asset);
          break;
      }
    }

    /// <summary>
    /// With a work order, the asset is fetched by code within BodyId. AssetName first empties
    /// AssetId, then the Equipment cascade restores it and loads the parent cost center. The
    /// component text is then copied, emptying ComponentId, and the fields are locked. A null order
    /// only clears the work order text and unlocks the fields; the copied values stay.
    /// </summary>
    public async Task RefreshFromWorkOrder(WorkOrder workOrder)
    {
      if (workOrder != null)
      {
        asset = await assetsService.GetAssetLightByCode(workOrder.RefAsset, AppMvt.BodyId, EntityType.Equipment);

        if (asset != null)
        {
          AssetName = asset.Code;
          await RefreshCostCenterComponent(asset, asset.ParentId, EntityType.Equipment);
        }

        ComponentName = workOrder.RefComponent;
        // Written to AppMvt directly rather than through WOType, so the two notifications below
        // are raised by hand.
        AppMvt.RefWorkType = workOrder.RefType;

        await RaisePropertyChanged(() => WOType);
        await RaisePropertyChanged(() => WOTypeRequired);
        ParentNeedUpdate();

        // WorkOrderEnabled is not touched, so the work order field stays editable.
        CostCenterEnabled = AssetEnabled = ComponentEnabled = WorkTypeEnabled = false;   
      }
      else
      {
        WorkOrderName = string.Empty;
        CostCenterEnabled = AssetEnabled = ComponentEnabled = WorkTypeEnabled = true;      
      }
    }
    #endregion

    #region Privates
    /// <summary>
    /// Looks the asset up by id through GetAssetLight; a missing result changes nothing, unlike the
    /// overload below, which clears the asset when handed a null equipment.
    /// </summary>
    private async Task AffectBackOfficeAsset(string code, EntityType entityType)
    {
      BackOfficeAsset asset = await assetsService.GetAssetLight(code);
      if(asset != null) AffectBackOfficeAsset(asset, entityType);
    }

    /// <summary>
    /// Null input is ignored for cost center and component. For Equipment a null clears the cached
    /// asset, its id, reference and parentId; RefreshAssetFromComponent goes through this when its
    /// lookup fails.
    /// </summary>
    private void AffectBackOfficeAsset(BackOfficeAsset asset, EntityType entityType)
    {
      if (asset == null && entityType != EntityType.Equipment) return;

      switch (entityType)
      {
        case EntityType.CostCenter:
          costCenter = asset;
          AppMvt.CostCenterId = asset?.Id ?? string.Empty;
          AppMvt.RefCostCenter = asset?.Code ?? string.Empty;
          RaiseCostCenterChange();
          break;
        case EntityType.Equipment:
          this.asset = asset;
          AppMvt.AssetId = asset?.Id ?? string.Empty;
          AppMvt.RefAsset = asset?.Code ?? string.Empty;
          assetParentId = asset?.ParentId ?? string.Empty;
          RaiseAssetChange();
          break;
        case EntityType.Component:
          component = asset;
          AppMvt.ComponentId = asset?.Id ?? string.Empty;
          AppMvt.RefComponent = asset?.Code ?? string.Empty;
          RaiseComponentChange();
          break;
        default:
          AssetName = asset?.Id ?? string.Empty;
          break;
      }
    }

    /// <summary>
    /// Opens the asset search filtered by body and by refParent: the cost center id for equipment,
    /// the asset id for components, and empty for cost centers. The pick then runs the cascade. An
    /// empty result changes nothing, and a TaskCanceledException is only traced.
    /// </summary>
    private async Task ChooseAssetWithList(string searchText, EntityType entityType, string refParent = null)
    {
      try
      {
        ItemSearchViewModelResult<BackOfficeAsset> assetRet = await navigationService.Navigate<AssetSearchViewModel, AssetSearchViewModelParameters, ItemSearchViewModelResult<BackOfficeAsset>>(
          new AssetSearchViewModelParameters
          {
            SearchText = searchText, RefBody = AppMvt.BodyId, IsVerifyItemExist = isVerifyItemExist,
            EntityType = entityType, RefParent = refParent, IsComponentWithOutAsset = true
          }
        );

        if (assetRet?.Item != null)
        {
          var asset = assetRet.Item;
          await RefreshCostCenterComponent(asset, asset?.ParentId ?? string.Empty, entityType);
        }
      }
      catch (TaskCanceledException tce)
      {
        MvxLog.Trace(tce.Message);
      }
    }

    /// <summary>
    /// The work order text becomes the picked item's Id before its context is copied; a
    /// TaskCanceledException is swallowed without logging.
    /// </summary>
    private async Task ChooseWorkOrderWithList(string searchText)
    {
      try
      {
        ItemSearchViewModelResult<WorkOrder> workOrder = await navigationService.Navigate<WorkOrderSearchViewModel, WorkOrderSearchViewModelParameters, ItemSearchViewModelResult<WorkOrder>>
          (new WorkOrderSearchViewModelParameters { RefBody = AppMvt.BodyId, SearchText = searchText, IsVerifyItemExist = true });
        
        if (workOrder?.Item != null)
        {
          WorkOrderName = workOrder.Item.Id;         
          await RefreshFromWorkOrder(workOrder.Item);
        }
      }
      catch (TaskCanceledException)
      {
      }
    }    

    /// <summary>
    /// After the asset is emptied, the component is re-resolved with an empty AssetName.
    /// </summary>
    private async Task ClearAsset()
    {
      asset = null;
      AppMvt.AssetId = string.Empty;
      AppMvt.RefAsset = string.Empty;
      assetParentId = string.Empty;
      RaiseAssetChange(); 
         
      await RefreshComponentFromAsset();
    }

    /// <summary>
    /// Clears only the component, with no cascade to the asset or cost center; the awaited
    /// completed task only fits the async signature.
    /// </summary>
    private async Task ClearComponent()
    {
      component = null;
      AppMvt.ComponentId = string.Empty;
      AppMvt.RefComponent = string.Empty;
      RaiseComponentChange();
      await Task.CompletedTask;
    }

    /// <summary>
    /// RefreshCostCenter then compares the asset's ParentId with null. An asset with a parent is
    /// cleared too, while one with no ParentId is kept.
    /// </summary>
    private async Task ClearCostCenter()
    {
      costCenter = null;
      AppMvt.CostCenterId = string.Empty;
      AppMvt.RefCostCenter = string.Empty;
      RaiseCostCenterChange();      
      await RefreshCostCenter();
    }

    /// <summary>
    /// RefreshFromWorkOrder(null) empties the text again and re-enables the locked fields.
    /// </summary>
    private async Task ClearWorkOrder()
    {
      WorkOrderName = string.Empty;
      await RefreshFromWorkOrder(null);
    }

    /// <summary>
    /// Raises every property that reads asset state, including Required, then notifies the parent;
    /// the component and cost center versions below follow the same pattern.
    /// </summary>
    private void RaiseAssetChange()
    {
      RaisePropertyChanged(() => AssetName);
      RaisePropertyChanged(() => AssetCodeRequired);
      RaisePropertyChanged(() => AssetFullText);
      RaisePropertyChanged(() => AssetSelected);
      RaisePropertyChanged(() => Required);
      ParentNeedUpdate();
    }

    private void RaiseComponentChange()
    {
      RaisePropertyChanged(() => ComponentName);
      RaisePropertyChanged(() => ComponentCodeRequired);
      RaisePropertyChanged(() => ComponentFullText);
      RaisePropertyChanged(() => Required);
      RaisePropertyChanged(() => ComponentSelected);
      ParentNeedUpdate();
    }

    private void RaiseCostCenterChange()
    {
      RaisePropertyChanged(() => CostCenterName);
      RaisePropertyChanged(() => CostCenterCodeRequired);
      RaisePropertyChanged(() => CostCenterFullText);
      RaisePropertyChanged(() => CostCenterSelected);
      RaisePropertyChanged(() => Required);
      ParentNeedUpdate();
    }

    /// <summary>
    /// Acts only when no asset text exists and the component names an identifier; the equipment is
    /// then looked up by that code. A failed lookup clears the asset through AffectBackOfficeAsset.
    /// On success, the equipment's parent becomes the cost center and RefreshCostCenter runs. If
    /// that parent id finds nothing and the old cost center's id differs from the equipment's
    /// ParentId, the asset just found is cleared again.
    /// </summary>
    private async Task RefreshAssetFromComponent(BackOfficeAsset component)
    {
      if (string.IsNullOrEmpty(AssetName))
      {
        if (!string.IsNullOrEmpty(component.RefIdentifie))
        {
          BackOfficeAsset ret = await assetsService.GetAssetLightByCode(component.RefIdentifie, AppMvt.BodyId, EntityType.Equipment);
          AffectBackOfficeAsset(ret, EntityType.Equipment);

          // AssetName is non-empty only when ret was found, since a null Equipment assignment
          // empties RefAsset.
          if(!string.IsNullOrEmpty(AssetName)) 
          {
            if (ret != null) 
            {
              await AffectBackOfficeAsset(ret.ParentId, EntityType.CostCenter);
              await RefreshCostCenter();
            }
          }
        }
      }
    }

    private async Task RefreshComponentFromAsset()
    {
      // The result is discarded; the call is awaited before the component lookup below runs.
      await assetsService.GetRefComponentsFromAsset(AssetName, AppMvt.BodyId);
      // ComponentName is replaced by whatever the service resolves. Its setter drops ComponentId,
      // which is put back when the same component stays.
      string previousComponentId = AppMvt.ComponentId;
      string previousComponentCode = ComponentName;
      ComponentName = await assetsService.GetComponentInComponents(ComponentName);
      if (!string.IsNullOrEmpty(ComponentName) && ComponentName == previousComponentCode)
        AppMvt.ComponentId = previousComponentId;
      // Only the required flag is raised here; the ComponentName setter already raised the rest.
      await RaisePropertyChanged(() => ComponentCodeRequired);
    }   

    /// <summary>
    /// If the selected asset's ParentId differs from the cost center's Id, the asset is cleared.
    /// Two nulls count as equal. With no asset and a cost center set, null differs from its Id, so
    /// ClearAsset still runs and re-resolves the component.
    /// </summary>
    private async Task RefreshCostCenter()
    {
      if (asset?.ParentId != costCenter?.Id) 
      {        
        await ClearAsset();
      }
    }

    private async Task SelectAsset()
    {
      await ChooseAssetWithList(AssetName, EntityType.Equipment, costCenter?.Id);
    }

    private async Task SelectComponent()
    {
      await ChooseAssetWithList(ComponentName, EntityType.Component, asset?.Id);
    }

    private async Task SelectCostCenter()
    {
      await ChooseAssetWithList(CostCenterName, EntityType.CostCenter, string.Empty);
    }

    private async Task SelectWorkOrder()
    {
      await ChooseWorkOrderWithList(WorkOrderName);
    }
    #endregion
    #region Validation Methods

    /// <summary>
    /// Applies only to ConsumptionSchedule movements; the other flags apply to every movement type
    /// except StockOutput.
    /// </summary>
    public bool AssetCodeRequired
    {
      get { return string.IsNullOrEmpty(AssetName) && NewControlService.IsRequired(ControlIdentifier.EquipmentCode) && AppMvt.MovementType == AppMovementType.ConsumptionSchedule; }
    }

    public bool ComponentCodeRequired
    {
      get { return string.IsNullOrEmpty(ComponentName) && NewControlService.IsRequired(ControlIdentifier.ComponentCode) && AppMvt.MovementType != AppMovementType.StockOutput; }
    }

    public bool CostCenterCodeRequired
    {
      get { return string.IsNullOrEmpty(CostCenterName) && NewControlService.IsRequired(ControlIdentifier.CostCenterCode) && AppMvt.MovementType != AppMovementType.StockOutput; }
    }

    /// <summary>
    /// True while any one field is still missing. The Raise...Change methods and the work order
    /// setter re-raise it.
    /// </summary>
    public override bool Required
    {
      get { return WorkOrderRequired || AssetCodeRequired || CostCenterCodeRequired || ComponentCodeRequired || WOTypeRequired; }
    }

    public bool WorkOrderRequired
    {
      get { return string.IsNullOrEmpty(WorkOrderName) && NewControlService.IsRequired(ControlIdentifier.WorkOrderId) && AppMvt.MovementType != AppMovementType.StockOutput; }
    }

    /// <summary>
    /// Compares Ids, so a stored type id missing from MovementService.Types also counts as empty.
    /// </summary>
    public bool WOTypeRequired
    {
      get { return WOType.Id == EmptyType.Id && NewControlService.IsRequired(ControlIdentifier.TypeWorkOrder) && AppMvt.MovementType != AppMovementType.StockOutput; }
    }
    #endregion

    #region Enabled

    /// <summary>
    /// The getter combines the view-wide ViewIsEnabled with the local flag; the setter raises only
    /// this property. The other four follow the same shape.
    /// </summary>
    public bool AssetEnabled
    {
      get { return ViewIsEnabled && assetEnabled; }
      set
      {
        assetEnabled = value;
        RaisePropertyChanged(() => AssetEnabled);
      }
    }
    public bool ComponentEnabled
    {
      get { return ViewIsEnabled && componentEnabled; }
      set
      {
        componentEnabled = value;
        RaisePropertyChanged(() => ComponentEnabled);
      }
    }
    public bool CostCenterEnabled
    {
      get { return ViewIsEnabled && costCenterEnabled; }
      set
      {
        costCenterEnabled = value;
        RaisePropertyChanged(() => CostCenterEnabled);
      }
    }
    public bool WorkOrderEnabled
    {
      get { return ViewIsEnabled && workOrderEnabled; }
      set
      {
        workOrderEnabled = value;
        RaisePropertyChanged(() => WorkOrderEnabled);
      }
    }
    public bool WorkTypeEnabled
    {
      get { return ViewIsEnabled && workTypeEnabled; }
      set
      {
        workTypeEnabled = value;
        RaisePropertyChanged(() => WorkTypeEnabled);
      }
    }
    #endregion

    #region Visible
    /// <summary>
    /// Values fixed in the constructor.
    /// </summary>
    public bool AssetVisible => assetVisible;
    public bool ComponentVisible => componentVisible;
    public bool CostCenterVisible => costCenterVisible;
    public bool TypeVisible => workTypeVisible;
    public bool WorkOrderVisible => btVisible;

    #endregion

    #region ReadOnly
    /// <summary>
    /// Read-only values come straight from the parameters, without the StockOutput rule used for
    /// visibility. The ...Selected flags test the cached objects and are raised by the
    /// Raise...Change methods.
    /// </summary>
    public bool AssetReadOnly => assetReadOnly;
    public bool AssetSelected => asset != null;

    public bool BTReadOnly => btReadOnly;
    public bool ComponentReadOnly => componentReadOnly;
    public bool ComponentSelected => component != null;
    public bool CostCenterReadOnly => costCenterReadOnly;
    public bool CostCenterSelected => costCenter != null;
    #endregion
  }
}
