/*
 * Shows the read-only details of a work order and lets the user edit the technology and work type
 * on its work report. InitializeChild must run before the asset, component and cost center names
 * and the component and cost center visibility flags are read. It loads the works parameters and
 * looks up the three linked assets. Display properties fall back to a placeholder when data is
 * missing. The status, priority, techno and type lists are fetched from the work order service on
 * first read and kept for the life of the view model. Per-body control settings decide which
 * fields are enabled or visible.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common.Enums;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderInfoViewModel : WorkOrderChildViewModel
    {
		/// <summary>
		/// Placeholder returned by most read-only getters when the work order, a lookup or the
		/// value itself is missing.
		/// </summary>
		private const string DefaultEmpty = "--";
        private readonly IAssetsService assetsService;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly IMvxNavigationService navigationService;
        private readonly ITranslationsService transService;
        private readonly IWorkOrderService workOrderService;
        /// <summary>
        /// Filled by InitializeChild. It stays null when the work order has no id for this asset or
        /// the lookup returns null, and the name getters then fall back to the stored code.
        /// </summary>
        private BackOfficeAsset asset;
        /// <summary>
        /// Lazy caches filled on first getter read and never refreshed, so later changes to WOrder
        /// that would alter the authorized lists are not reflected.
        /// </summary>
        private List<OperatingStatus> assetOperatingStatuses = null;
        private BackOfficeAsset component;
        private List<OperatingStatus> componentOperatingStatuses = null;
        private BackOfficeAsset costCenter;
        private List<WorkPriority> priorities = null;
        private MvxAsyncCommand showAssetTreeCommand;
        private MvxAsyncCommand showComponentTreeCommand;
        private List<WorkTechno> technos = null;
        private List<WorkType> types = null;
        private WorksParameters worksParameters;

        public WorkOrderInfoViewModel(ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument, ITranslationsService transService, IBackOfficeParametersService backOfficeParametersService, IWorkOrderService workOrderService, IMvxLogProvider mvxLogProvider, IMvxNavigationService navigationService, INewControlService newControlService, IAssetsService assetsService)
        : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.transService = transService;
            this.workOrderService = workOrderService;
            this.navigationService = navigationService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.assetsService = assetsService;
        }

        /// <summary>
        /// Reads the works parameters once and keeps them for the tree commands. It copies the two
        /// display flags used by the visibility getters, then awaits up to three asset lookups one
        /// after another, skipping any whose id is null or empty.
        /// </summary>
        public override async Task InitializeChild()
        {
            worksParameters = backOfficeParametersService.GetWorksParameters();
            DisplayCostCenter = worksParameters.DisplayCostCenter;
            DisplayComponent = worksParameters.DisplayComponent;

            if (!string.IsNullOrEmpty(WOrder.CostCenterId))
                costCenter = await assetsService.GetAssetLight(WOrder.CostCenterId);

            if (!string.IsNullOrEmpty(WOrder.AssetId))
                asset = await assetsService.GetAssetLight(WOrder.AssetId);

            if (!string.IsNullOrEmpty(WOrder.ComponentId))
                component = await assetsService.GetAssetLight(WOrder.ComponentId);
        }

        /// <summary>
        /// Prefers the looked-up asset, formatted as code and designation, so Code "P1" and
        /// Designation "Pump" give "P1 - Pump". Without it, it shows the work order's stored asset
        /// code, or the placeholder when that is empty.
        /// </summary>
        public string AssetName
		{
			get
			{
                if (asset != null)
                    return string.Format(CultureInfo.CurrentCulture, "{0} - {1}", asset.Code, asset.Designation);

                return !string.IsNullOrEmpty(WOrder.AssetCode) ? WOrder.AssetCode : DefaultEmpty;
			}
		}

		public string AssetOperatingStatusName
		{
			get
			{
                if (WOrder == null || string.IsNullOrEmpty(WOrder.RefAssetOperatingStatus))
                    return DefaultEmpty;

                // The authorized statuses depend on WOrder, so they are fetched only once a status
                // reference exists and then reused.
                assetOperatingStatuses = assetOperatingStatuses ?? workOrderService.GetAuthorizedAssetOperatingStatuses(WOrder);
                OperatingStatus assetOperatingStatus = assetOperatingStatuses.FirstOrDefault(x => x.Id == WOrder.RefAssetOperatingStatus);

                // A reference that matches no authorized status, or a status without text, shows
                // the placeholder rather than the raw id.
                if (assetOperatingStatus == null || string.IsNullOrEmpty(assetOperatingStatus.Value))
                    return DefaultEmpty;

                return assetOperatingStatus.Value;
			}
		}


		/// <summary>
		/// Only a null work order or a null place name gives the placeholder; an empty string is
		/// passed through as is.
		/// </summary>
		public string AssetPlaceName
		{
			get { return WOrder?.AssetPlaceName ?? DefaultEmpty; }
		}

		public string BodyName => workOrderService.GetBodyName(WOrder);

		public string Code
		{
			get { return WOrder?.Code ?? DefaultEmpty; }
		}

		public string Comment
		{
			// Unlike the other text getters, a missing comment yields an empty string instead of
			// the placeholder.
			get { return WOrder?.Comment ?? string.Empty; }
		}

		/// <summary>
		/// Same fallback order as AssetName, using the looked-up component and then
		/// WOrder.ComponentCode.
		/// </summary>
		public string ComponentName
		{
			get
			{
                if (component != null)
                    return string.Format(CultureInfo.CurrentCulture, "{0} - {1}", component.Code, component.Designation);

                return !string.IsNullOrEmpty(WOrder.ComponentCode) ? WOrder.ComponentCode : DefaultEmpty;
			}
		}

		public string ComponentOperatingStatusName
		{
			get
			{
                if (WOrder == null || string.IsNullOrEmpty(WOrder.RefComponentOperatingStatus))
                    return DefaultEmpty;

                componentOperatingStatuses = componentOperatingStatuses ?? workOrderService.GetAuthorizedComponentOperatingStatuses(WOrder);
                OperatingStatus componentOperatingStatus = componentOperatingStatuses.FirstOrDefault(x => x.Id == WOrder.RefComponentOperatingStatus);

                if (componentOperatingStatus == null || string.IsNullOrEmpty(componentOperatingStatus.Value))
                    return DefaultEmpty;

                return componentOperatingStatus.Value;

            }
		}

		/// <summary>
		/// Same fallback order as AssetName, using the looked-up cost center and then
		/// WOrder.CostCenterCode.
		/// </summary>
		public string CostCenterName
		{
			get 
			{
                if (costCenter != null)
                    return string.Format(CultureInfo.CurrentCulture, "{0} - {1}", costCenter.Code, costCenter.Designation);

                return !string.IsNullOrEmpty(WOrder.CostCenterCode) ? WOrder.CostCenterCode : DefaultEmpty; 
			}
		}

		/// <summary>
		/// Joins first and last name with " - " only when both are present. Otherwise it returns
		/// whichever one is non-empty, or the placeholder.
		/// </summary>
		public string Issuer
		{
			get 
			{
                if (WOrder != null)
                {
                    if (!string.IsNullOrEmpty(WOrder.IssuerFirstName) && !string.IsNullOrEmpty(WOrder.IssuerLastName))
                        return string.Format(CultureInfo.CurrentCulture, "{0} - {1}", WOrder.IssuerFirstName, WOrder.IssuerLastName);

                    if (!string.IsNullOrEmpty(WOrder.IssuerFirstName))
                        return WOrder.IssuerFirstName;

                    if (!string.IsNullOrEmpty(WOrder.IssuerLastName))
                        return WOrder.IssuerLastName;

                    return DefaultEmpty;
                }

                return DefaultEmpty;
			}
		}

		/// <summary>
		/// Resolves the priority reference against the authorized priorities, cached on first use.
		/// An unknown id or an empty value falls back to the placeholder.
		/// </summary>
		public string PriorityName
		{
			get 
			{
                if (WOrder == null || string.IsNullOrEmpty(WOrder.RefPriority))
                    return DefaultEmpty;

                priorities = priorities ?? workOrderService.GetAuthorizedPriorities(WOrder);
                WorkPriority priority = priorities.FirstOrDefault(x => x.Id == WOrder.RefPriority);
                
                if (priority == null || string.IsNullOrEmpty(priority.Value))
                    return DefaultEmpty;

                return priority.Value;
			}
		}

       

		/// <summary>
		/// The page counts as required while either the technology or the work type is still unset
		/// and marked required for its control.
		/// </summary>
		public override bool Required
		{
			get
			{
				return TechnoRequired || WOTypeRequired;
			}
		}
		/// <summary>
		/// Returns the EmptyTechno sentinel when there is no report, no reference, or no authorized
		/// techno with that id. TechnoRequired relies on getting the sentinel back in all these
		/// cases.
		/// </summary>
		public WorkTechno Techno
		{
			get 
			{
                if (WReport == null || string.IsNullOrEmpty(WReport.RefTechnology))
                    return EmptyTechno;

                technos = technos ?? workOrderService.GetAuthorizedTechnos(WOrder);

                return technos.FirstOrDefault(x => x.Id == WReport.RefTechnology) ?? EmptyTechno;
			}
			// Choosing the sentinel or null clears the reference to an empty string instead of
			// storing the sentinel id. For example, picking the blank entry sets RefTechnology to
			// "", and the getter then returns EmptyTechno again.
			set 
			{
                if (WReport != null)
                {
                    if (value != null)
                        WReport.RefTechnology = value.Id != EmptyTechno.Id ? value.Id : string.Empty;
                    else
                        WReport.RefTechnology = string.Empty;

                    // TechnoRequired is derived from Techno, so both are raised to keep the
                    // required marker in step with the selection.
                    RaisePropertyChanged(() => Techno);
                    RaisePropertyChanged(() => TechnoRequired);

                    // Runs only when a report exists; a set made with no report changes nothing
                    // and raises no notifications.
                    SetSyncWanted();
                }
			}
		}

		/// <summary>
		/// Builds a new list on every read, with the sentinel first as the blank choice followed by
		/// the cached authorized technos. The sentinel is therefore always available to the picker
		/// and to the setter's clearing branch.
		/// </summary>
		public List<WorkTechno> Technos
		{
			get 
			{
                technos = technos ?? workOrderService.GetAuthorizedTechnos(WOrder);
                var fullTechnos = new List<WorkTechno>();

                fullTechnos.Add(EmptyTechno);
                fullTechnos.AddRange(technos);

                return fullTechnos;
			}
		}

		public string Title
		{
			get { return WOrder?.Title ?? DefaultEmpty; }
		}

		/// <summary>
		/// Same shape as Technos: a fresh list headed by EmptyType over the cached authorized work
		/// types.
		/// </summary>
		public List<WorkType> Types
		{
			get 
			{
                types = types ?? workOrderService.GetAuthorizedWorkTypes(WOrder);
                var fullTypes = new List<WorkType>();

                fullTypes.Add(EmptyType);
                fullTypes.AddRange(types);

                return fullTypes;
			}
		}

        /// <summary>
        /// ToUpper uses the current culture, so the casing of the title follows the device locale.
        /// </summary>
        public override string ViewTitle => transService.GetLabel(Label.Info).ToUpper();

        /// <summary>
        /// Mirrors Techno for the report's RefType, sharing the types cache with Types.
        /// </summary>
        public WorkType WOType
		{
			get 
			{
                if (WReport == null || string.IsNullOrEmpty(WReport.RefType))
                    return EmptyType;

                types = types ?? workOrderService.GetAuthorizedWorkTypes(WOrder);

                return types.FirstOrDefault(x => x.Id == WReport.RefType) ?? EmptyType;
			}
			// As with Techno, choosing the sentinel or null stores an empty reference, then raises
			// WOType and WOTypeRequired.
			set 
			{
                if (WReport != null)
                {
                    if (value != null)
                        WReport.RefType = value.Id != EmptyType.Id ? value.Id : string.Empty;
                    else
                        WReport.RefType = string.Empty;

                    RaisePropertyChanged(() => WOType);
                    RaisePropertyChanged(() => WOTypeRequired);

                    SetSyncWanted();
                }
			}
		}

		//Translation
		public string AssetLabel => transService.GetLabel(Label.Asset);
		public string AssetOperatingStatusLabel => transService.GetLabel(Label.AssetOperatingStatus);
		public string AssetPlaceLabel => transService.GetLabel(Label.AssetPlace);
		public string BodyLabel => transService.GetLabel(Label.Body);
		public string CodeLabel => transService.GetLabel(Label.IO);
		public string CommentLabel => transService.GetLabel(Label.Comment);
		public string ComponentLabel => transService.GetLabel(Label.Component);
		public string ComponentOperatingStatusLabel => transService.GetLabel(Label.ComponentOperatingStatus);
		public string CostCenterLabel => transService.GetLabel(Label.CostCenter);
		public string InfoLabel => transService.GetLabel(Label.Info);
		public string IntervLabel => transService.GetLabel(Label.Interv);
		public string IssuerLabel => transService.GetLabel(Label.Issuer);
		public string PriorityLabel => transService.GetLabel(Label.Priority);
		public string TechnoLabel => transService.GetLabel(Label.Techno);
		public string TitleLabel => transService.GetLabel(Label.Title);
		public string TypeLabel => transService.GetLabel(Label.Type);

        //Enabled
        public bool IssuerEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.Issuer, WOrder.RefBody).Enabled;
        /// <summary>
        /// Editable only when the whole view is enabled and the control settings for the work
        /// order's body enable this control.
        /// </summary>
        public bool TechnoEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.Techno, WOrder.RefBody).Enabled;
        public bool WOTypeEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.WoType, WOrder.RefBody).Enabled;

        // Visible
        public bool AssetCodeVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.AssetCode, WOrder.RefBody).Visible;
		/// <summary>
		/// Requires both the per-body control setting and the works parameter. The parameter is
		/// re-read from the service on each access rather than taken from the cached
		/// worksParameters.
		/// </summary>
		public bool AssetOperatingStatusVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.AssetOperatingStatus, WOrder.RefBody).Visible && backOfficeParametersService.GetWorksParameters().DisplayAssetOperatingStatus;
		public bool BodyVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Body, WOrder.RefBody).Visible;
		public bool CodeVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Code, WOrder.RefBody).Visible;
		public bool CommentVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Comment, WOrder.RefBody).Visible;
		/// <summary>
		/// Also hidden when WOrder.ComponentName is empty or DisplayComponent is false.
		/// DisplayComponent stays false until InitializeChild has run.
		/// </summary>
		public bool ComponentCodeVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.ComponentCode, WOrder.RefBody).Visible && !string.IsNullOrEmpty(WOrder.ComponentName) && DisplayComponent;
		public bool ComponentOperatingStatusVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.ComponentOperatingStatus, WOrder.RefBody).Visible && !string.IsNullOrEmpty(WOrder.RefComponentOperatingStatus) && DisplayComponent;
		/// <summary>
		/// Hidden when the work order has no cost center code, even if the control and
		/// DisplayCostCenter allow it.
		/// </summary>
		public bool CostCenterVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.CostCenterCode, WOrder.RefBody).Visible && !string.IsNullOrEmpty(WOrder.CostCenterCode) && DisplayCostCenter;
		public bool IssuerVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Issuer, WOrder.RefBody).Visible;
		public bool PriorityVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Priority, WOrder.RefBody).Visible;
		public bool TechnoVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Techno, WOrder.RefBody).Visible;
		public bool TitleVisible => true;
		public bool WOTypeVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.WoType, WOrder.RefBody).Visible;

		/// <summary>
		/// True only while no technology is chosen, so it turns false as soon as the user picks a
		/// real entry.
		/// </summary>
		public bool TechnoRequired => Techno == EmptyTechno && NewControlService.IsRequired(ControlIdentifier.Techno);
		public bool WOTypeRequired => WOType == EmptyType && NewControlService.IsRequired(ControlIdentifier.WoType);

		public IMvxAsyncCommand ShowAssetTreeCommand
		{
			get
			{
				// Created on first access and then reused, so bindings always receive the same
				// command instance.
				showAssetTreeCommand = showAssetTreeCommand ?? new MvxAsyncCommand(ExecuteShowAssetTree);
				return showAssetTreeCommand;
			}
		}

		public IMvxAsyncCommand ShowComponentTreeCommand
		{
			get
			{
				showComponentTreeCommand = showComponentTreeCommand ?? new MvxAsyncCommand(ExecuteShowComponentTree);
				return showComponentTreeCommand;
			}
		}

		/// <summary>
		/// Copies of the works parameter flags, set in InitializeChild.
		/// </summary>
		private bool DisplayComponent { get; set; }
		private bool DisplayCostCenter { get; set; }

		/// <summary>
		/// Chooses the tree input from UseAssetIdForAssetTree: the asset id in one mode, the stored
		/// asset tree in the other. If the value for the active mode is empty, nothing happens. It
		/// reads worksParameters, so it needs InitializeChild to have run.
		/// </summary>
		private async Task ExecuteShowAssetTree()
		{
            if (worksParameters.UseAssetIdForAssetTree && !string.IsNullOrEmpty(WOrder.AssetId))
            {
                await navigationService.Navigate<AssetTreeViewModel, AssetTreeViewModelParameter>(new AssetTreeViewModelParameter
                {
                    AssetId = WOrder.AssetId
                });
            }
            else if (!worksParameters.UseAssetIdForAssetTree && !string.IsNullOrEmpty(WOrder.AssetTree))
            {
                await navigationService.Navigate<AssetTreeViewModel, AssetTreeViewModelParameter>(new AssetTreeViewModelParameter
                {
                    AssetTree = WOrder.AssetTree
                });
            }
        }

        /// <summary>
        /// Opens the component tree only in tree mode with a non-empty ComponentTree. When
        /// UseAssetIdForAssetTree is set, the command does nothing.
        /// </summary>
        private async Task ExecuteShowComponentTree()
		{
            if (!worksParameters.UseAssetIdForAssetTree && !string.IsNullOrEmpty(WOrder.ComponentTree))
            {
                await navigationService.Navigate<AssetTreeViewModel, AssetTreeViewModelParameter>(new AssetTreeViewModelParameter
                {
                    AssetTree = WOrder.ComponentTree
                });
            }
        }


        /// <summary>
        /// Sentinel for "no technology". It is the blank list entry and the getter's fallback, and
        /// its Id is compared in the setter to clear the reference.
        /// </summary>
        private static readonly WorkTechno EmptyTechno = new WorkTechno { Id = "ABCD" };

        /// <summary>
        /// Sentinel for "no work type", used by Types, WOType and WOTypeRequired in the same way as
        /// EmptyTechno.
        /// </summary>
        private static readonly WorkType EmptyType = new WorkType { Id = "ABCD" };
    }
}
