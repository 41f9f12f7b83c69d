/*
 * Backs the information page of the work order being edited, binding its title, code, comment,
 * body, lookups, due start date and the asset, component and cost center selections to the view.
 * The constructor caches back-office parameters, and InitializeChild loads the records behind the
 * stored asset, component and cost center Ids; every property then reads and writes WOrder
 * directly. Setters raise their own and related notifications and usually call SetSyncWanted, and
 * the overridden RaisePropertyChanged tells the parent after each one. Picking an asset, component
 * or cost center through the search screen triggers refreshes that keep the other two consistent
 * with it.
 */
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Assets;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.AppWorkOrders
{
    /// <summary>
    /// Each field has Required, Enabled and Visible flags, mostly driven by NewControlService rules
    /// for the order's body. Picker lists start with a shared empty entry meaning nothing is
    /// chosen.
    /// </summary>
    public class AppWorkOrderInfoViewModel : AppWorkOrderChildViewModel, IAssetSearch
    {
        /// <summary>
        /// Shared empty entries for the pickers. Each lookup getter returns the same static
        /// instance when nothing is set or the stored Id is not found. This is why the Required
        /// checks can compare by reference, and why setters map an entry with this Id back to an
        /// empty reference.
        /// </summary>
        private static readonly BackOfficeIssuer EmptyIssuer = new BackOfficeIssuer() { Id = "ABCD" };
        private static readonly OperatingStatus EmptyOperatingStatus = new OperatingStatus() { Id = "ABCD" };
        private static readonly WorkPriority EmptyPriority = new WorkPriority() { Id = "ABCD" };
        private static readonly WorkTechno EmptyTechno = new WorkTechno() { Id = "ABCD" };
        private static readonly WorkType EmptyType = new WorkType() { Id = "ABCD" };
        private readonly IAppWorkOrderService appWorkOrderService;
        private readonly IAssetsService assetsService;
        /// <summary>
        /// Copied once in the constructor from the work-order creation parameters and combined into
        /// CodeVisible.
        /// </summary>
        private readonly bool backOfficeCodeVisible;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IMessageDialog messDial;
        private readonly IMvxNavigationService navigationservice;

        private readonly ITranslationsService transService;

        private BackOfficeAsset asset = null;

        private string assetParentId;
        /// <summary>
        /// Read-only setting for the asset from the works parameters; AssetReadOnly also depends on
        /// whether an asset record is selected.
        /// </summary>
        private bool assetReadOnly = false;
        private BackOfficeAsset component = null;
        private BackOfficeAsset costCenter = null;
        /// <summary>
        /// When false, the component fields are hidden, ComponentCodeRequired and
        /// ComponentOperatingStatusRequired stay false, and RefreshComponentFromAsset does nothing.
        /// </summary>
        private bool displayComponent;
        /// <summary>
        /// Starts from the works parameter, but InitializeChild can turn it off. It also gates
        /// CostCenterCodeVisible and RefreshCostCenter.
        /// </summary>
        private bool displayCostCenter;
        private bool displayDueStartDate;
        /// <summary>
        /// Passed unchanged to the asset search screen through AssetSearchViewModelParameters.
        /// </summary>
        private bool isVerifyItemExist;

        /// <summary>
        /// Command fields are filled lazily by the public command properties below, so each binding
        /// sees one instance per view model.
        /// </summary>
        [SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "Command")]
        private IMvxAsyncCommand clearAssetCommand;

        [SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "Command")]
        private IMvxCommand clearComponentCommand;

        [SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "Command")]
        private IMvxAsyncCommand clearCostCenterCommand;

        [SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "Command")]
        private IMvxAsyncCommand editDateCommand;

        [SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "Command")]
        private IMvxAsyncCommand searchAssetCommand;

        [SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "Command")]
        private IMvxAsyncCommand searchComponentCommand;

        [SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "Command")]
        private IMvxAsyncCommand searchCostCenterCommand;

        /// <summary>
        /// Dependencies are stored and parameter values are read here only once. Later parameter
        /// changes do not reach these cached fields, although AssetOperatingStatusRequired and
        /// AssetOperatingStatusVisible re-read the works parameters on every access.
        /// </summary>
        public AppWorkOrderInfoViewModel(ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument, IAppWorkOrderService appWorkOrderService, ITranslationsService transService, IBackOfficeParametersService backOfficeParametersService, IMvxLogProvider mvxLogProvider, IMvxNavigationService navigationservice, IMessageDialog messDial, ICultureAndGlobalizationService cultureAndGlobalizationService, IAssetsService assetsService, INewControlService newControlService) : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.transService = transService;
            this.appWorkOrderService = appWorkOrderService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.navigationservice = navigationservice;
            this.assetsService = assetsService;
            this.messDial = messDial;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            var bkParams = this.backOfficeParametersService.GetWorkOrderCreationParameters();
            backOfficeCodeVisible = bkParams.CodeVisible;
            var worksParameters = this.backOfficeParametersService.GetWorksParameters();
            displayComponent = worksParameters.DisplayComponent;
            assetReadOnly = worksParameters.AssetReadOnly;
            ComponentReadOnly = worksParameters.ComponentReadOnly;
            CostCenterReadOnly = worksParameters.CostCenterReadOnly;
            displayCostCenter = worksParameters.DisplayCostCenter;
            displayDueStartDate = worksParameters.DisplayDueStartDate;
            isVerifyItemExist = this.backOfficeParametersService.GetAssetParameters().IsVerifyItemExist;
        }

        /// <summary>
        /// Loads the full records for Ids already stored on the order, so the *Selected flags and
        /// *FullText texts reflect them. Lookups are skipped for empty Ids, which leaves the fields
        /// null and lets the texts fall back to the stored codes.
        /// </summary>
        public override async Task InitializeChild()
        {
            if (!string.IsNullOrEmpty(WOrder.AssetId))
                asset = await assetsService.GetAssetLight(WOrder.AssetId);
            if (!string.IsNullOrEmpty(WOrder.ComponentId))
                component = await assetsService.GetAssetLight(WOrder.ComponentId);
            // The cost center is loaded only when it can be shown. A hidden cost center keeps
            // costCenter null, so ChooseAsset then passes no parent filter.
            if (displayCostCenter)
            {
                // Narrows the flag: the cost center stays displayed only if the order has no
                // DefaultCostCenter. For example, DefaultCostCenter "CC1" turns it off for this
                // page instance.
                displayCostCenter = string.IsNullOrEmpty(WOrder.DefaultCostCenter);
                if (!string.IsNullOrEmpty(WOrder.CostCenterId))
                    costCenter = await assetsService.GetAssetLight(WOrder.CostCenterId);
            }
        }

        /// <summary>
        /// Every notification raised by this view model, including the many in the Raise*Change
        /// helpers, also calls ParentNeedUpdate after the base notification completes.
        /// </summary>
        public override async Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            await base.RaisePropertyChanged(changedArgs);
            ParentNeedUpdate();
        }

        #region Required

        /// <summary>
        /// True when no asset code is entered and the control rules mark the asset code as
        /// required. The check is on the code, so a free-text code with no selected record also
        /// satisfies it.
        /// </summary>
        public bool AssetCodeRequired => String.IsNullOrEmpty(AssetName) && NewControlService.IsRequired(ControlIdentifier.AssetCode);

        /// <summary>
        /// Reference comparison with the empty entry works because the AssetOperatingStatus getter
        /// returns that exact instance when nothing valid is stored. The works parameters are
        /// re-read on each evaluation.
        /// </summary>
        public bool AssetOperatingStatusRequired => AssetOperatingStatus == EmptyOperatingStatus && NewControlService.IsRequired(ControlIdentifier.AssetOperatingStatus) && backOfficeParametersService.GetWorksParameters().DisplayAssetOperatingStatus;

        public bool BodyRequired => false;

        public bool CommentRequired => String.IsNullOrEmpty(Comment) && NewControlService.IsRequired(ControlIdentifier.Comment);

        /// <summary>
        /// Also requires displayComponent, so a hidden component never blocks the page.
        /// </summary>
        public bool ComponentCodeRequired => String.IsNullOrEmpty(ComponentName) && NewControlService.IsRequired(ControlIdentifier.ComponentCode) && displayComponent;

        public bool ComponentOperatingStatusRequired => ComponentOperatingStatus == EmptyOperatingStatus && NewControlService.IsRequired(ControlIdentifier.ComponentOperatingStatus) && displayComponent;

        /// <summary>
        /// This flag is computed and raised by RaiseCostCenterChange, but it is not part of the
        /// Required aggregate below.
        /// </summary>
        public bool CostCenterCodeRequired => String.IsNullOrEmpty(CostCenterName) && NewControlService.IsRequired(ControlIdentifier.CostCenterCode);

        /// <summary>
        /// Both flags follow the same pattern as the other lookups: the empty entry is returned and
        /// the rule says the field is required.
        /// </summary>
        public bool IssuerRequired => Issuer == EmptyIssuer && NewControlService.IsRequired(ControlIdentifier.Issuer);
        public bool PriorityRequired => Priority == EmptyPriority && NewControlService.IsRequired(ControlIdentifier.Priority);

        /// <summary>
        /// True if any listed field is still missing. Body and cost center are not part of it;
        /// BodyRequired is always false.
        /// </summary>
        public override bool Required
        {
            get
            {
                return TitleRequired || AssetCodeRequired || AssetOperatingStatusRequired ||
                ComponentCodeRequired || ComponentOperatingStatusRequired || IssuerRequired ||
                WorkTypeRequired || TechnologyRequired || PriorityRequired || CommentRequired;
            }
        }

        public bool TechnologyRequired => Technology == EmptyTechno && NewControlService.IsRequired(ControlIdentifier.Technology);

        public bool TitleRequired => String.IsNullOrEmpty(Title) && NewControlService.IsRequired(ControlIdentifier.Title);

        public bool WorkTypeRequired => WorkType == EmptyType && NewControlService.IsRequired(ControlIdentifier.WorkType);

        #endregion Required

        #region Enabled

        /// <summary>
        /// Enabled flags combine the page-wide ViewIsEnabled with the control rule for the order's
        /// current RefBody, so changing the body can change them.
        /// </summary>
        public bool AssetCodeEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.AssetCode, WOrder.RefBody).Enabled;

        public bool AssetOperatingStatusEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.AssetOperatingStatus, WOrder.RefBody).Enabled;

        /// <summary>
        /// The body picker is editable only when there is more than one body to choose from; with
        /// zero or one it stays disabled.
        /// </summary>
        public bool BodyEnabled => ViewIsEnabled && Bodies.Count > 1 && NewControlService.GetControlInfoForBody(ControlIdentifier.Body, WOrder.RefBody).Enabled;

        public bool CodeEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.Code, WOrder.RefBody).Enabled;
        public bool CommentEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.Comment, WOrder.RefBody).Enabled;

        public bool ComponentCodeEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.ComponentCode, WOrder.RefBody).Enabled;

        public bool ComponentOperatingStatusEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.ComponentOperatingStatus, WOrder.RefBody).Enabled;

        public bool CostCenterCodeEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.CostCenterCode, WOrder.RefBody).Enabled;

        public bool DueStartDateEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.DueStartDate, WOrder.RefBody).Enabled;
        public bool IssuerEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.Issuer, WOrder.RefBody).Enabled;
        public bool PriorityEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.Priority, WOrder.RefBody).Enabled;

        public bool TechnoEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.Technology, WOrder.RefBody).Enabled;

        /// <summary>
        /// The title has no per-body rule: it is always visible and editable whenever the page is.
        /// </summary>
        public bool TitleEnabled => ViewIsEnabled;

        public bool WOTypeEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.WorkType, WOrder.RefBody).Enabled;

        #endregion Enabled

        #region Visible

        /// <summary>
        /// Visibility flags ignore ViewIsEnabled, so fields remain shown on a read-only page.
        /// </summary>
        public bool AssetCodeVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.AssetCode, WOrder.RefBody).Visible;

        public bool AssetOperatingStatusVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.AssetOperatingStatus, WOrder.RefBody).Visible && backOfficeParametersService.GetWorksParameters().DisplayAssetOperatingStatus;

        public bool BodyVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Body, WOrder.RefBody).Visible;

        /// <summary>
        /// Needs both the creation parameter cached in the constructor and the per-body rule.
        /// </summary>
        public bool CodeVisible => backOfficeCodeVisible && NewControlService.GetControlInfoForBody(ControlIdentifier.Code, WOrder.RefBody).Visible;
        public bool CommentVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Comment, WOrder.RefBody).Visible;

        /// <summary>
        /// Component and cost center visibility also depend on displayComponent and
        /// displayCostCenter through the private ComponentVisible and CostCenterVisible properties.
        /// </summary>
        public bool ComponentCodeVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.ComponentCode, WOrder.RefBody).Visible && ComponentVisible;

        public bool ComponentOperatingStatusVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.ComponentOperatingStatus, WOrder.RefBody).Visible && ComponentVisible;

        public bool CostCenterCodeVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.CostCenterCode, WOrder.RefBody).Visible && CostCenterVisible;

        public bool DueStartDateVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.DueStartDate, WOrder.RefBody).Visible && displayDueStartDate;

        public bool IssuerVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Issuer, WOrder.RefBody).Visible;
        public bool PriorityVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Priority, WOrder.RefBody).Visible;

        public bool TechnoVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Technology, WOrder.RefBody).Visible;

        public bool TitleVisible => true;

        public bool WOTypeVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.WorkType, WOrder.RefBody).Visible;

        #endregion Visible

        #region Labels

        public string AssetCodeLabel => transService.GetLabel(Label.Cool_Asset_Search);

        public string AssetOperatingStatusLabel => transService.GetLabel(Label.Cool_AssetOperatingStatus);

        public string BodyLabel => transService.GetLabel(Label.Cool_Body);

        public string CodeLabel => transService.GetLabel(Label.Cool_Code);

        public string CommentLabel => transService.GetLabel(Label.Cool_Comment);

        public string ComponentCodeLabel => transService.GetLabel(Label.Cool_Component_Search);

        public string ComponentOperatingStatusLabel => transService.GetLabel(Label.Cool_ComponentOperatingStatus);

        public string CostCenterCodeLabel => transService.GetLabel(Label.Cool_CostCenter_Search);

        public string DueStartDateLabel => transService.GetLabel(Label.Cool_DueStartDate);

        public string IssuerLabel => transService.GetLabel(Label.Cool_Issuer);

        public string PriorityLabel => transService.GetLabel(Label.Cool_Priority);

        public string TechnoLabel => transService.GetLabel(Label.Cool_Technology);

        public string TitleLabel => transService.GetLabel(Label.Cool_Title);

        public string TypeLabel => transService.GetLabel(Label.Cool_Type);

        /// <summary>
        /// The translated label is upper-cased with ToUpper, which uses the current culture.
        /// </summary>
        public override string ViewTitle => transService.GetLabel(Label.Cool_WorkOrder_Info).ToUpper();

        #endregion Labels

        /// <summary>
        /// With a selected record, the display text is built from its code and designation.
        /// Otherwise it falls back to the raw code typed on the order, or an empty string when
        /// there is no order.
        /// </summary>
        public string AssetFullText
        {
            get
            {
                if (asset != null)
                    return cultureAndGlobalizationService.GetFullTextWhenObjectSelected(asset.Code, asset.Designation);
                return WOrder?.AssetCode ?? string.Empty;
            }
            // Typing is ignored once a record is selected. The user must clear the asset first,
            // and only then does text go into AssetName as a free-text code.
            set
            {
                if (asset == null)
                    AssetName = value;
            }
        }

        /// <summary>
        /// Writing a code always drops AssetId, so a typed code is never linked to a record id. The
        /// asset field itself is left as it is.
        /// </summary>
        public string AssetName
        {
            get
            {
                return WOrder.AssetCode;
            }
            set
            {
                WOrder.AssetId = string.Empty;
                WOrder.AssetCode = value;
                RaiseAssetChange();
            }
        }

        /// <summary>
        /// Maps the stored status Id to an entry of the service list. A missing Id, a missing list,
        /// or an Id not in the list all yield the empty entry.
        /// </summary>
        public OperatingStatus AssetOperatingStatus
        {
            get
            {
                if (WOrder == null || string.IsNullOrEmpty(WOrder.RefAssetOperatingStatus))
                    return EmptyOperatingStatus;
                return appWorkOrderService.AssetOperatingStatus?.FirstOrDefault(x => x.Id == WOrder.RefAssetOperatingStatus) ?? EmptyOperatingStatus;
            }
            set
            {
                if (WOrder != null)
                {
                    // Null or the empty entry clears the stored reference to an empty string. The
                    // empty entry's Id is never written to the order.
                    if (value != null && value.Id != EmptyOperatingStatus.Id)
                        WOrder.RefAssetOperatingStatus = value.Id;
                    else
                        WOrder.RefAssetOperatingStatus = string.Empty;
                    RaisePropertyChanged(() => AssetOperatingStatus);
                    RaisePropertyChanged(() => AssetOperatingStatusRequired);
                    SetSyncWanted();
                }
            }
        }

        /// <summary>
        /// A new list is built on each read: the empty entry first, then the service statuses
        /// sorted by Value. With no service list, it holds only the empty entry.
        /// </summary>
        public List<OperatingStatus> AssetOperatingStatuses
        {
            get
            {
                var operatingStatus = new List<OperatingStatus>
                {
                    EmptyOperatingStatus
                };
                if (appWorkOrderService.AssetOperatingStatus != null)
                    operatingStatus.AddRange(appWorkOrderService.AssetOperatingStatus.OrderBy(o => o.Value));

                return operatingStatus;
            }
        }

        /// <summary>
        /// Read-only applies only while no asset record is selected. For example, if the parameter
        /// is true and asset is null, the field is read-only; once an asset is chosen, it becomes
        /// false.
        /// </summary>
        public bool AssetReadOnly => assetReadOnly && !AssetSelected;

        public bool AssetSelected => asset != null;
        public List<Body> Bodies => appWorkOrderService.Bodies;

        /// <summary>
        /// Returns null when RefBody matches none of the service bodies.
        /// </summary>
        public Body Body
        {
            get
            {
                Body body = appWorkOrderService.Bodies.FirstOrDefault(x => x.Id == WOrder.RefBody);
                return body;
            }
            set
            {
                if (WOrder != null)
                {
                    // The setter returns at once and the body change runs on a background task.
                    // The view therefore sees the new asset and parent state only after the
                    // verification completes.
                    Task.Run(async () =>
                    {
                        try
                        {
                        AppWorkOrder workOrder = await appWorkOrderService.VerifyWorkOrderOnBodyChange(WOrder, value);
                        // The verified order returned by the service replaces the entry with the
                        // same Id in the editing document.
                        CurrentEditingDocument.AppWorkOrders[workOrder.Id] = workOrder;
                        // If the order still has an asset Id after verification, its record is
                        // reloaded and reassigned; otherwise the selection is cleared and the view
                        // is notified.
                        if (!string.IsNullOrEmpty(WOrder.AssetId))
                        {
                            BackOfficeAsset newAsset = await assetsService.GetAssetLight(WOrder.AssetId);
                            AffectBackOfficeAsset(newAsset, EntityType.Asset);
                        }
                        else
                        {
                            asset = null;
                            RaiseAssetChange();
                        }
                        // The parent is told about the body change only after the asset has been
                        // handled. It is skipped if any earlier step throws.
                        await ParentViewModel.RaiseBodyChange();
                        SetSyncWanted();
                        }
                        catch (Exception ex)
                        {
                            // Failures are only logged, so the UI gets no error from a body
                            // change.
                            MvxLog.Error(ex.Message);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Code reads and writes the order directly, and its setter does not call SetSyncWanted.
        /// </summary>
        public string Code
        {
            get
            {
                return WOrder.Code;
            }
            set
            {
                WOrder.Code = value;
                RaisePropertyChanged(() => Code);
            }
        }

        public string Comment
        {
            get
            {
                return WOrder.Comment;
            }
            set
            {
                WOrder.Comment = value;
                RaisePropertyChanged(() => Comment);
                RaisePropertyChanged(() => CommentRequired);
                SetSyncWanted();
            }
        }

        /// <summary>
        /// Component and cost center mirror the asset text pattern: the selected record shows as
        /// formatted text, otherwise the typed code is shown, and typing is accepted only while
        /// nothing is selected.
        /// </summary>
        public string ComponentFullText
        {
            get
            {
                if (component != null)
                    return cultureAndGlobalizationService.GetFullTextWhenObjectSelected(component.Code, component.Designation);
                return WOrder?.ComponentCode ?? string.Empty;
            }
            set
            {
                if (component == null)
                    ComponentName = value;
            }
        }

        /// <summary>
        /// Clearing ComponentId on every write makes a typed component a free-text code.
        /// RaiseComponentChange then drops the component record if the code became empty.
        /// </summary>
        public string ComponentName
        {
            get
            {
                return WOrder.ComponentCode;
            }
            set
            {
                WOrder.ComponentId = string.Empty;
                WOrder.ComponentCode = value;
                RaiseComponentChange();
            }
        }

        /// <summary>
        /// Works like AssetOperatingStatus but uses the component status list and
        /// RefComponentOperatingStatus.
        /// </summary>
        public OperatingStatus ComponentOperatingStatus
        {
            get
            {
                if (WOrder == null || string.IsNullOrEmpty(WOrder.RefComponentOperatingStatus))
                    return EmptyOperatingStatus;
                return appWorkOrderService.ComponentOperatingStatus?.FirstOrDefault(x => x.Id == WOrder.RefComponentOperatingStatus) ?? EmptyOperatingStatus;
            }
            set
            {
                if (WOrder != null)
                {
                    if (value != null && value.Id != EmptyOperatingStatus.Id)
                        WOrder.RefComponentOperatingStatus = value.Id;
                    else
                        WOrder.RefComponentOperatingStatus = string.Empty;
                    RaisePropertyChanged(() => ComponentOperatingStatus);
                    RaisePropertyChanged(() => ComponentOperatingStatusRequired);
                    SetSyncWanted();
                }
            }
        }

        /// <summary>
        /// Same shape as AssetOperatingStatuses: the empty entry comes first, then the component
        /// statuses sorted by Value.
        /// </summary>
        public List<OperatingStatus> ComponentOperatingStatuses
        {
            get
            {
                var operatingStatus = new List<OperatingStatus>();

                operatingStatus.Add(EmptyOperatingStatus);
                if (appWorkOrderService.ComponentOperatingStatus != null)
                    operatingStatus.AddRange(appWorkOrderService.ComponentOperatingStatus.OrderBy(o => o.Value));
                return operatingStatus;
            }
        }

        /// <summary>
        /// Initialised from the works parameters in the constructor and raised again on every
        /// component change.
        /// </summary>
        public bool ComponentReadOnly { get; set; } = false;

        public bool ComponentSelected => component != null;

        public string CostCenterFullText
        {
            get
            {
                if (costCenter != null)
                    return cultureAndGlobalizationService.GetFullTextWhenObjectSelected(costCenter.Code, costCenter.Designation);
                return WOrder?.CostCenterCode ?? string.Empty;
            }
            set
            {
                if (costCenter == null)
                    CostCenterName = value;
            }
        }

        /// <summary>
        /// Writing here clears CostCenterId but keeps the costCenter field, unlike ClearCostCenter.
        /// </summary>
        public string CostCenterName
        {
            get
            {
                return WOrder.CostCenterCode;
            }
            set
            {
                WOrder.CostCenterId = string.Empty;
                WOrder.CostCenterCode = value;
                RaiseCostCenterChange();
            }
        }

        public bool CostCenterReadOnly { get; set; } = false;

        public bool CostCenterSelected => costCenter != null;

        /// <summary>
        /// Formats DueStartDate for display, and it is raised again by the DueStartDate setter.
        /// </summary>
        public string DueStartDateString => cultureAndGlobalizationService.DisplayDate(DueStartDate);

        /// <summary>
        /// Same lookup pattern: an unknown or empty RefIssuer returns the empty entry, and the
        /// setter stores an empty string for null or the empty entry.
        /// </summary>
        public BackOfficeIssuer Issuer
        {
            get
            {
                if (WOrder == null || string.IsNullOrEmpty(WOrder.RefIssuer))
                    return EmptyIssuer;
                return appWorkOrderService.Issuers?.FirstOrDefault(x => x.Id == WOrder.RefIssuer) ?? EmptyIssuer;
            }
            set
            {
                if (WOrder != null)
                {
                    if (value != null && value.Id != EmptyIssuer.Id)
                        WOrder.RefIssuer = value.Id;
                    else
                        WOrder.RefIssuer = string.Empty;
                    RaisePropertyChanged(() => Issuer);
                    RaisePropertyChanged(() => IssuerRequired);
                    SetSyncWanted();
                }
            }
        }

        /// <summary>
        /// Issuers are sorted by last name and then first name, after the empty entry.
        /// </summary>
        public List<BackOfficeIssuer> Issuers
        {
            get
            {
                var issuers = new List<BackOfficeIssuer>();

                issuers.Add(EmptyIssuer);
                if (appWorkOrderService.Issuers != null)
                    issuers.AddRange(appWorkOrderService.Issuers.OrderBy(o => o.LastName).ThenBy(o => o.FirstName));
                return issuers;
            }
        }

        /// <summary>
        /// Archived priorities are left out of the list and the rest are sorted by their Priority
        /// value. The Priority getter searches the unfiltered list, so an archived priority already
        /// stored still resolves.
        /// </summary>
        public List<WorkPriority> Priorities
        {
            get
            {
                var priorities = new List<WorkPriority>();

                priorities.Add(EmptyPriority);
                if (appWorkOrderService.Priorities != null)
                    priorities.AddRange(appWorkOrderService.Priorities.Where(x => !x.Archived).OrderBy(o => o.Priority));
                return priorities;
            }
        }

        public WorkPriority Priority
        {
            get
            {
                if (WOrder == null || string.IsNullOrEmpty(WOrder.RefPriority))
                    return EmptyPriority;
                return appWorkOrderService.Priorities?.FirstOrDefault(x => x.Id == WOrder.RefPriority) ?? EmptyPriority;
            }
            set
            {
                if (WOrder != null)
                {
                    if (value != null && value.Id != EmptyPriority.Id)
                        WOrder.RefPriority = value.Id;
                    else
                        WOrder.RefPriority = string.Empty;
                    RaisePropertyChanged(() => Priority);
                    RaisePropertyChanged(() => PriorityRequired);
                    SetSyncWanted();
                }
            }
        }

        /// <summary>
        /// Technologies are sorted by Value after the empty entry.
        /// </summary>
        public List<WorkTechno> Technologies
        {
            get
            {
                var technos = new List<WorkTechno>
                {
                    EmptyTechno
                };
                if (appWorkOrderService.Technos != null)
                    technos.AddRange(appWorkOrderService.Technos.OrderBy(o => o.Value));
                return technos;
            }
        }

        /// <summary>
        /// The setter follows the same rule as the other lookups: the empty entry or null clears
        /// RefTechnology.
        /// </summary>
        public WorkTechno Technology
        {
            get
            {
                if (WOrder == null || string.IsNullOrEmpty(WOrder.RefTechnology))
                    return EmptyTechno;
                // A missing Technos list shows as the empty entry, like the other lookups.
                WorkTechno techno = appWorkOrderService.Technos?.FirstOrDefault(x => x.Id == WOrder.RefTechnology);
                return techno ?? EmptyTechno;
            }
            set
            {
                if (WOrder != null)
                {
                    if (value != null && value.Id != EmptyTechno.Id)
                        WOrder.RefTechnology = value.Id;
                    else
                        WOrder.RefTechnology = string.Empty;
                    RaisePropertyChanged(() => Technology);
                    RaisePropertyChanged(() => TechnologyRequired);
                    SetSyncWanted();
                }
            }
        }

        /// <summary>
        /// Besides its own notification, the title raises TitleRequired so the missing-field state
        /// updates as the user types.
        /// </summary>
        public string Title
        {
            get
            {
                return WOrder.Title;
            }
            set
            {
                WOrder.Title = value;
                RaisePropertyChanged(() => Title);
                RaisePropertyChanged(() => TitleRequired);
                SetSyncWanted();
            }
        }

        /// <summary>
        /// Work type follows the same lookup pattern, reading and writing RefType.
        /// </summary>
        public WorkType WorkType
        {
            get
            {
                if (WOrder == null || string.IsNullOrEmpty(WOrder.RefType))
                    return EmptyType;
                return appWorkOrderService.WorkTypes?.FirstOrDefault(x => x.Id == WOrder.RefType) ?? EmptyType;
            }
            set
            {
                if (WOrder != null)
                {
                    if (value != null && value.Id != EmptyType.Id)
                        WOrder.RefType = value.Id;
                    else
                        WOrder.RefType = string.Empty;
                    RaisePropertyChanged(() => WorkType);
                    RaisePropertyChanged(() => WorkTypeRequired);
                    SetSyncWanted();
                }
            }
        }

        public List<WorkType> WorkTypes
        {
            get
            {
                var workTypes = new List<WorkType>();

                workTypes.Add(EmptyType);
                if (appWorkOrderService.WorkTypes != null)
                    workTypes.AddRange(appWorkOrderService.WorkTypes.OrderBy(o => o.Value));
                return workTypes;
            }
        }

        /// <summary>
        /// Each command is created on first access and then reused. The clear and select commands
        /// run the private methods below.
        /// </summary>
        public IMvxAsyncCommand ClearAssetCommand => clearAssetCommand ??= new MvxAsyncCommand(ClearAsset);

        public IMvxCommand ClearComponentCommand => clearComponentCommand ??= new MvxCommand(ClearComponent);

        public IMvxAsyncCommand ClearCostCenterCommand => clearCostCenterCommand ??= new MvxAsyncCommand(ClearCostCenter);

        public IMvxAsyncCommand EditDateCommand => editDateCommand ??= new MvxAsyncCommand(() => ExecuteEditDate());

        public IMvxAsyncCommand SelectAssetCommand => searchAssetCommand ??= new MvxAsyncCommand(ChooseAsset);

        public IMvxAsyncCommand SelectComponentCommand => searchComponentCommand ??= new MvxAsyncCommand(ChooseComponent);
        public IMvxAsyncCommand SelectCostCenterCommand => searchCostCenterCommand ??= new MvxAsyncCommand(ChooseCostCenter);

        /// <summary>
        /// Private mirrors of the display flags, used by the component and cost center visibility
        /// properties.
        /// </summary>
        private bool ComponentVisible { get => displayComponent; }
        private bool CostCenterVisible { get => displayCostCenter; }
        /// <summary>
        /// The order's due start date. The setter raises the formatted string too, so a label bound
        /// to DueStartDateString refreshes.
        /// </summary>
        private DateTimeOffset DueStartDate
        {
            get
            {
                return WOrder.DueStartDate;
            }
            set
            {
                WOrder.DueStartDate = value;
                RaisePropertyChanged(() => DueStartDate);
                RaisePropertyChanged(() => DueStartDateString);
            }
        }

        /// <summary>
        /// Applies a result from the search screen and then keeps the related selections in step. A
        /// cost center runs the mismatch check, an asset reloads its cost center from ParentId and
        /// refreshes the component, and a component may fill in a missing asset.
        /// </summary>
        public async Task RefreshCostCenterComponent(ItemSearchViewModelResult<BackOfficeAsset> asset, string ParentId, EntityType entityType)
        {
            // For an asset, a result flagged IsFake keeps only the typed code with an empty Id and
            // no selected record. Every other result is assigned as a real record.
            if (entityType == EntityType.Asset)
                if (asset.IsFake)
                {
                    this.asset = null;
                    WOrder.AssetId = string.Empty;
                    WOrder.AssetCode = asset?.Item?.Code ?? string.Empty;
                    RaiseAssetChange();
                }
                else AffectBackOfficeAsset(asset.Item, entityType);
            else
                AffectBackOfficeAsset(asset.Item, entityType);
            // The follow-up refresh depends on which field was picked, and it runs after the
            // selection above has been stored.
            switch (entityType)
            {
                case EntityType.CostCenter:
                    await RefreshCostCenter();
                    break;

                // ParentId here is the picked item's ParentId, as passed by ChooseAssetWithList,
                // so the cost center follows the chosen asset's parent.
                case EntityType.Asset:
                    await AffectBackOfficeAsset(ParentId, EntityType.CostCenter);
                    await RefreshComponentFromAsset();
                    break;

                // For a component, the asset is filled from the component only when no asset code
                // is set yet.
                case EntityType.Component:
                    await RefreshAssetFromComponent(asset.Item);
                    break;
            }
        }

        /// <summary>
        /// Loads a record with GetAssetLight and assigns it. When the lookup returns null, the
        /// current selection for that type is left unchanged.
        /// </summary>
        private async Task AffectBackOfficeAsset(string code, EntityType entityType)
        {
            BackOfficeAsset asset = await assetsService.GetAssetLight(code);
            if (asset != null)
                AffectBackOfficeAsset(asset, entityType);
        }

        /// <summary>
        /// Stores the record and copies its Id and code onto the order. A null record sets both to
        /// empty strings, which clears the selection. Each branch then raises that field's
        /// notifications and sync request.
        /// </summary>
        private void AffectBackOfficeAsset(BackOfficeAsset asset, EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.CostCenter:
                    costCenter = asset;
                    WOrder.CostCenterId = asset?.Id ?? string.Empty;
                    WOrder.CostCenterCode = asset?.Code ?? string.Empty;
                    RaiseCostCenterChange();
                    break;

                case EntityType.Asset:
                    this.asset = asset;
                    WOrder.AssetId = asset?.Id ?? string.Empty;
                    WOrder.AssetCode = asset?.Code ?? string.Empty;
                    // The asset's parent Id is kept alongside the selection.
                    assetParentId = asset?.ParentId ?? string.Empty;
                    RaiseAssetChange();
                    break;

                case EntityType.Component:
                    component = asset;
                    WOrder.ComponentId = asset?.Id ?? string.Empty;
                    WOrder.ComponentCode = asset?.Code ?? string.Empty;
                    RaiseComponentChange();
                    break;
            }
        }

        /// <summary>
        /// The asset search is filtered by the current cost center Id as parent and by the selected
        /// component's code, so choices stay consistent with what is already picked.
        /// </summary>
        private async Task ChooseAsset()
        {
            await ChooseAssetWithList(AssetName, EntityType.Asset, costCenter?.Id, component?.Code);
        }

        /// <summary>
        /// Opens the asset search screen and awaits its result. IsComponentWithOutAsset is true
        /// only for a component search made while no asset code is set. A null result leaves
        /// everything unchanged, and a cancelled task is only traced.
        /// </summary>
        private async Task ChooseAssetWithList(string searchText, EntityType entityType, string parentId = null, string refComponent = null)
        {
            try
            {
                ItemSearchViewModelResult<BackOfficeAsset> ret = await navigationservice.Navigate<AssetSearchViewModel, AssetSearchViewModelParameters, ItemSearchViewModelResult<BackOfficeAsset>>(
                 new AssetSearchViewModelParameters()
                 {
                     SearchText = searchText,
                     RefBody = WOrder.RefBody,
                     IsVerifyItemExist = isVerifyItemExist,
                     EntityType = entityType,
                     RefParent = parentId,
                     IsComponentWithOutAsset = string.IsNullOrEmpty(AssetName) && entityType == EntityType.Component,
                     RefComponent = refComponent
                 });
                if (ret != null)
                {
                    await RefreshCostCenterComponent(ret, ret?.Item?.ParentId ?? string.Empty, entityType);
                }
            }
            catch (TaskCanceledException tce)
            {
                MvxLog.Trace(tce.Message);
            }
        }

        /// <summary>
        /// Component search is restricted to children of the selected asset, or unrestricted when
        /// there is no asset record.
        /// </summary>
        private async Task ChooseComponent()
        {
            await ChooseAssetWithList(ComponentName, EntityType.Component, asset?.Id);
        }

        /// <summary>
        /// Cost center search has no parent filter.
        /// </summary>
        private async Task ChooseCostCenter()
        {
            await ChooseAssetWithList(CostCenterName, EntityType.CostCenter);
        }

        /// <summary>
        /// Resets the asset and its parent Id, then re-checks the component against the now-empty
        /// asset.
        /// </summary>
        private async Task ClearAsset()
        {
            asset = null;
            WOrder.AssetId = string.Empty;
            WOrder.AssetCode = string.Empty;
            assetParentId = string.Empty;
            RaiseAssetChange();
            await RefreshComponentFromAsset();
        }

        /// <summary>
        /// Only the order fields are reset here. RaiseComponentChange then nulls the component
        /// record because the code is now empty.
        /// </summary>
        private void ClearComponent()
        {
            WOrder.ComponentId = string.Empty;
            WOrder.ComponentCode = string.Empty;
            RaiseComponentChange();
        }

        /// <summary>
        /// After clearing, RefreshCostCenter compares the asset's ParentId with null. For example,
        /// if the asset has ParentId "P1" and the cost center is now null, the asset and component
        /// are cleared too.
        /// </summary>
        private async Task ClearCostCenter()
        {
            costCenter = null;
            WOrder.CostCenterId = string.Empty;
            WOrder.CostCenterCode = string.Empty;
            RaiseCostCenterChange();
            await RefreshCostCenter();
        }

        /// <summary>
        /// Asks the user for a date starting from the current one in UTC. The chosen value goes to
        /// OnDateEdited.
        /// </summary>
        private async Task ExecuteEditDate()
        {
            OnDateEdited(await messDial.AskDateAsync(WOrder.DueStartDate.UtcDateTime, transService.GetLabel(Label.Cool_Date), transService.GetLabel(Label.Cool_Change)));
        }

        /// <summary>
        /// DateTime.MinValue from the dialog means no date was chosen, and the stored date is then
        /// left unchanged.
        /// </summary>
        private void OnDateEdited(DateTime utcDateTime)
        {
            if (!utcDateTime.Equals(DateTime.MinValue))
                DueStartDate = utcDateTime;
        }

        /// <summary>
        /// Raises every asset-dependent binding in one place, then notifies the parent and requests
        /// a sync. Any code that changes asset or its order fields calls this afterwards.
        /// </summary>
        private void RaiseAssetChange()
        {
            RaisePropertyChanged(() => AssetCodeEnabled);
            RaisePropertyChanged(() => AssetCodeRequired);
            RaisePropertyChanged(() => AssetCodeVisible);
            RaisePropertyChanged(() => AssetFullText);
            RaisePropertyChanged(() => AssetName);
            RaisePropertyChanged(() => AssetReadOnly);
            RaisePropertyChanged(() => AssetSelected);
            ParentNeedUpdate();
            SetSyncWanted();
        }

        /// <summary>
        /// The component record is dropped before the notifications when the code is empty, so
        /// ComponentSelected and ComponentFullText already read the cleared state.
        /// </summary>
        private void RaiseComponentChange()
        {
            if (string.IsNullOrEmpty(ComponentName))
                component = null;
            RaisePropertyChanged(() => ComponentCodeEnabled);
            RaisePropertyChanged(() => ComponentCodeRequired);
            RaisePropertyChanged(() => ComponentCodeVisible);
            RaisePropertyChanged(() => ComponentFullText);
            RaisePropertyChanged(() => ComponentName);
            RaisePropertyChanged(() => ComponentReadOnly);
            RaisePropertyChanged(() => ComponentSelected);
            ParentNeedUpdate();
            SetSyncWanted();
        }

        /// <summary>
        /// Raises the cost center bindings, then notifies the parent and requests a sync. The
        /// costCenter field is not touched here.
        /// </summary>
        private void RaiseCostCenterChange()
        {
            RaisePropertyChanged(() => CostCenterCodeEnabled);
            RaisePropertyChanged(() => CostCenterCodeRequired);
            RaisePropertyChanged(() => CostCenterCodeVisible);
            RaisePropertyChanged(() => CostCenterFullText);
            RaisePropertyChanged(() => CostCenterName);
            RaisePropertyChanged(() => CostCenterReadOnly);
            RaisePropertyChanged(() => CostCenterSelected);
            ParentNeedUpdate();
            SetSyncWanted();
        }

        /// <summary>
        /// Fills an empty asset from the picked component: its RefIdentifie is looked up as an
        /// asset code within the order's body. A null lookup result is assigned and clears the
        /// asset.
        /// </summary>
        private async Task RefreshAssetFromComponent(BackOfficeAsset component)
        {
            if (string.IsNullOrEmpty(AssetName))
            {
                if (!string.IsNullOrEmpty(component.RefIdentifie))
                {
                    BackOfficeAsset ret = await assetsService.GetAssetLightByCode(component.RefIdentifie, WOrder.RefBody, EntityType.Asset);
                    AffectBackOfficeAsset(ret, EntityType.Asset);
                    // When an asset was found, its parent becomes the cost center, and
                    // RefreshCostCenter then clears asset and component if that cost center's Id
                    // does not equal the asset's ParentId.
                    if (!string.IsNullOrEmpty(AssetName))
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

        /// <summary>
        /// Re-validates the current component code against the component list fetched for the
        /// current asset. It does nothing when components are hidden.
        /// </summary>
        private async Task RefreshComponentFromAsset()
        {
            if (displayComponent)
            {
                await assetsService.GetRefComponentsFromAsset(asset?.Id, WOrder.RefBody);
                string previousComponentId = WOrder.ComponentId;
                string previousComponentCode = ComponentName;
                // Assigning through ComponentName always clears ComponentId. The previous Id is
                // restored below only if the service hands back the same non-empty code; for
                // example, "C1" returned for "C1" keeps its Id, while an empty result leaves Id
                // and record cleared.
                ComponentName = await assetsService.GetComponentInComponents(ComponentName);
                if (!string.IsNullOrEmpty(ComponentName) && ComponentName == previousComponentCode)
                    WOrder.ComponentId = previousComponentId;
                RaiseComponentChange();
            }
        }

        /// <summary>
        /// Keeps asset and cost center consistent while the cost center is displayed. If the
        /// asset's ParentId differs from the cost center's Id, both asset and component are
        /// cleared. Two nulls compare equal, so nothing happens then.
        /// </summary>
        private async Task RefreshCostCenter()
        {
            if (displayCostCenter)
            {
                if (asset?.ParentId != costCenter?.Id)
                {
                    await ClearAsset();
                    ClearComponent();
                }
            }
        }
    }
}
