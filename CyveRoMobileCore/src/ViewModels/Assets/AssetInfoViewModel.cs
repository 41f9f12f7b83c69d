/*
 * Shows an asset's details and a summary of its last and next work orders, and keeps that summary
 * current by reloading it from the server. InitializeChild loads the intervention info through the
 * assets service. ViewAppeared runs RefreshCommand, which fetches the info online inside the
 * parent's sync function, clears the cached lookups that depend on it and re-raises every
 * property. Display getters resolve ids to names on first read and cache the result in fields.
 * Visibility flags combine per-control configuration from GetControlInfo with whether the matching
 * value is non-empty.
 */
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using DMA.Common.Enums;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.Assets
{
    public class AssetInfoViewModel : AssetChildViewModel
    {
        private readonly IAssetsService assetsService;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IMessageDialog messageDialog;
        private readonly ITechniciansService techniciansService;
        private readonly ITranslationsService translationsService;
        private readonly ITemplateService<WorkState> workStateService;
        private readonly ITemplateService<WorkType> workTypeService;
        private AssetParameters assetParameters;
        /// <summary>
        /// Cached lookup results, filled on first read by the matching getter. ExecuteRefresh
        /// resets the ones derived from interventionInfo. Brand, criticality, family, model and
        /// parent come from Asset and are kept across refreshes.
        /// </summary>
        private BackOfficeAssetState assetState;
        private BackOfficeAssetBrand brand;
        private BackOfficeAssetCriticality criticality;
        private BackOfficeAssetFamily family;
        /// <summary>
        /// Holds the last/next work order data and the last sync date. It is null until
        /// InitializeChild or a successful refresh sets it, and every getter that reads it
        /// tolerates null.
        /// </summary>
        private BackOfficeAssetInterventionInfo interventionInfo;
        private WorkState lastWorkOrderState;
        private WorkState nextWorkOrderState;
        private BackOfficeTechnician lastWorkOrderTechnician;
        private WorkType lastWorkOrderType;
        private WorkType nextWorkOrderType;
        private BackOfficeAssetModel model;
        private BackOfficeAsset parentAsset;
        /// <summary>
        /// Created lazily by RefreshCommand and kept, so ParentViewDisappearing cancels the same
        /// instance that ViewAppeared started; it stays null if the command was never read.
        /// </summary>
        private MvxAsyncCommand refreshCommand;

        /// <summary>
        /// Raised with true once a refresh finishes, unless authentication was denied, so the view
        /// can react (for example, end a pull-to-refresh).
        /// </summary>
        private readonly MvxInteraction<bool> refreshedInteraction = new MvxInteraction<bool>();

        public DownloadedFileState DownLoadingState { get; private set; } = DownloadedFileState.ToDownload;

        public AssetInfoViewModel(ICheckAuthService checkAuthService, IMvxLogProvider mvxLogProvider, INewControlService newControlService, ICurrentEditingDocument currentEditingDocument, IAssetsService assetsService, ITranslationsService translationsService, ITemplateService<WorkState> workStateService, ITemplateService<WorkType> workTypeService, ICultureAndGlobalizationService cultureAndGlobalizationService, ITechniciansService techniciansService, IMessageDialog messageDialog) 
            : base(checkAuthService, mvxLogProvider, newControlService, currentEditingDocument)
        {
            this.assetsService = assetsService;
            this.translationsService = translationsService;
            this.workStateService = workStateService;
            this.workTypeService = workTypeService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.techniciansService = techniciansService;
            this.messageDialog = messageDialog;
        }

        public override async Task InitializeChild()
        {
            interventionInfo = await assetsService.GetInterventionInfo(Asset.Id);
        }

        public override void ParentViewDisappearing()
        {
            base.ParentViewDisappearing();
            // Cancelling passes the token into GetInterventionInfoOnline; the resulting
            // cancellation exception is swallowed in ExecuteRefresh.
            refreshCommand?.Cancel();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // MvxAsyncCommand reports CanExecute false while a run is in progress, so reappearing
            // does not start a second refresh. The task is not awaited, so the appear handler
            // returns at once.
            if (RefreshCommand.CanExecute())
                RefreshCommand.ExecuteAsync();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
        }

        public string AssetStateName
        {
            get
            {
                // Asset state comes from interventionInfo rather than Asset, which is why
                // ExecuteRefresh clears this cache.
                if (assetState == null && !string.IsNullOrEmpty(interventionInfo?.AssetStateId))
                    assetState = assetsService.GetAssetState(interventionInfo.AssetStateId);

                return assetState?.Name ?? string.Empty;
            }
        }

        public string BrandName
        {
            get
            {
                // Asset is dereferenced without a null check here and in the other Asset-based
                // getters, so it must be set before these are bound.
                if (brand == null && !string.IsNullOrEmpty(Asset.BrandId))
                    brand = assetsService.GetAssetBrand(Asset.BrandId);

                return brand?.Name ?? string.Empty;
            }
        }

        public string Code
        {
            get => Asset.Code;
        }

        public string CriticalityName
        {
            get
            {
                if (criticality == null && !string.IsNullOrEmpty(Asset.CriticalityId))
                    criticality = assetsService.GetAssetCriticality(Asset.CriticalityId);

                return criticality?.Name ?? string.Empty;
            }
        }
        public string FamilyName
        {
            get
            {
                if (family == null && !string.IsNullOrEmpty(Asset.FamilyId))
                    family = assetsService.GetAssetFamily(Asset.FamilyId);

                return family?.Name ?? string.Empty;
            }
        }

        public string LastSyncInfo
        {
            get
            {
                // With no info or no sync date, the in-use label is shown instead of an age.
                if (interventionInfo == null || !interventionInfo.LastSyncDate.HasValue)
                    return translationsService.GetLabel(Label.TXT_IN_USE);

                // Age of the last sync. The unit is days when over one day, hours when over one
                // hour, otherwise minutes. Each branch adds one unit before reading that
                // component, so the shown value is the whole-unit part plus one. For example, 2
                // days 5 hours becomes 3 days 5 hours, giving 3; 3 h 20 min gives 4 hours; 30 min
                // gives 31 minutes.
                var delay = cultureAndGlobalizationService.GetDateTimeOffsetNow() - interventionInfo.LastSyncDate.Value;

                int delayValue;
                string delayType;
                if (delay.TotalDays > 1)
                {
                    delay = delay.Add(TimeSpan.FromDays(1));
                    delayValue = delay.Days;
                    delayType = translationsService.GetLabel(Label.DAYS);
                }
                else if (delay.TotalHours > 1)
                {
                    delay = delay.Add(TimeSpan.FromHours(1));
                    delayValue = delay.Hours;
                    delayType = translationsService.GetLabel(Label.HOURS);
                }
                else
                {
                    delay = delay.Add(TimeSpan.FromMinutes(1));
                    delayValue = delay.Minutes;
                    delayType = translationsService.GetLabel(Label.MINUTES);
                }

                // SYNC_DATE is a format label taking {0} as the number and {1} as the unit word.
                return string.Format(CultureInfo.CurrentCulture, translationsService.GetLabel(Label.SYNC_DATE), delayValue, delayType);
            }
        }

        public string LastWorkOrderCode
        {
            get => interventionInfo?.LastWorkOrderCode ?? string.Empty;
        }

        public string LastWorkOrderEndDate
        {
            get
            {
                if (interventionInfo?.LastWorkOrderEndDate != null)
                    return cultureAndGlobalizationService.DisplayDateAndTime(interventionInfo.LastWorkOrderEndDate.Value);
                else
                    return string.Empty;
            }
        }

        public string LastWorkOrderName
        {
            get => interventionInfo?.LastWorkOrderName ?? string.Empty;
        }

        public string LastWorkOrderState
        {
            get
            {
                // The state id is looked up in the work-state template service and its Value is
                // shown. The cache is cleared on refresh because the id can change.
                if (lastWorkOrderState == null && !string.IsNullOrEmpty(interventionInfo?.LastWorkOrderWorkStateId))
                    lastWorkOrderState = workStateService.GetItemById(interventionInfo.LastWorkOrderWorkStateId);

                return lastWorkOrderState?.Value ?? string.Empty;
            }
        }

        public string LastWorkOrderTechnician
        {
            get
            {
                // Task.Run(...).Result blocks the calling thread until the async technician lookup
                // completes, because a property getter cannot await. The result is cached, so the
                // call happens at most once per refresh.
                if (lastWorkOrderTechnician == null && !string.IsNullOrEmpty(interventionInfo?.LastWorkOrderTechnicianId))
                    lastWorkOrderTechnician = Task.Run(async () => await techniciansService.GetTechnicianLight(interventionInfo.LastWorkOrderTechnicianId)).Result;

                if (lastWorkOrderTechnician != null)
                    return string.Format(CultureInfo.CurrentCulture, "{0} - {1}", lastWorkOrderTechnician.FirstName, lastWorkOrderTechnician.LastName);
                else
                    return string.Empty;
            }
        }

        public string LastWorkOrderType
        {
            get
            {
                if (lastWorkOrderType == null && !string.IsNullOrEmpty(interventionInfo?.LastWorkOrderWorkTypeId))
                    lastWorkOrderType = workTypeService.GetItemById(interventionInfo.LastWorkOrderWorkTypeId);

                return lastWorkOrderType?.Value ?? string.Empty;
            }
        }

        public string ModelName 
        {
            get
            {
                if (model == null && !string.IsNullOrEmpty(Asset.ModelId))
                    model = assetsService.GetAssetModel(Asset.ModelId);

                return model?.Name ?? string.Empty;
            }
        }

        public string Name
        {
            get => Asset.Designation;
        }

        public string NextWorkOrderBeginDate
        {
            get
            {
                if (interventionInfo?.NextWorkOrderDate != null)
                    return cultureAndGlobalizationService.DisplayDateAndTime(interventionInfo.NextWorkOrderDate.Value);
                else
                    return string.Empty;
            }
        }

        public string NextWorkOrderCode
        {
            get => interventionInfo?.NextWorkOrderCode ?? string.Empty;
        }

        public string NextWorkOrderName
        {
            get => interventionInfo?.NextWorkOrderName ?? string.Empty;
        }

        public string NextWorkOrderState
        {
            get
            {
                if (nextWorkOrderState == null && !string.IsNullOrEmpty(interventionInfo?.NextWorkOrderWorkStateId))
                    nextWorkOrderState = workStateService.GetItemById(interventionInfo.NextWorkOrderWorkStateId);

                return nextWorkOrderState?.Value ?? string.Empty;
            }
        }

        public string NextWorkOrderType
        {
            get
            {
                if (nextWorkOrderType == null && !string.IsNullOrEmpty(interventionInfo?.NextWorkOrderWorkTypeId))
                    nextWorkOrderType = workTypeService.GetItemById(interventionInfo.NextWorkOrderWorkTypeId);

                return nextWorkOrderType?.Value ?? string.Empty;
            }
        }

        public string ParentCode
        {
            get
            {
                if (parentAsset is null && !string.IsNullOrEmpty(Asset.ParentId))
                    parentAsset = Task.Run(async () => await assetsService.GetAssetLight(Asset.ParentId)).Result;

                return parentAsset?.Code ?? string.Empty;
            }
        }

        public string ParentName
        {
            get
            {
                if (parentAsset is null && !string.IsNullOrEmpty(Asset.ParentId))
                    parentAsset = Task.Run(async () => await assetsService.GetAssetLight(Asset.ParentId)).Result;

                return parentAsset?.Designation ?? string.Empty;
            }
        }

        public override bool Required => false;

        public string SerialNumber
        {
            get => Asset.SerialNumber ?? string.Empty;
        }

        public override string ViewTitle
        {
            // Uppercased with the current culture's rules.
            get => translationsService.GetLabel(Label.ASSET).ToUpper();
        }

        public MvxAsyncCommand RefreshCommand
        {
            get
            {
                // Lazily created and reused, so there is one command instance whose running state
                // and cancellation apply across calls.
                refreshCommand = refreshCommand ?? new MvxAsyncCommand(ExecuteRefresh);
                return refreshCommand;
            }
        }

        public IMvxInteraction<bool> RefreshedInteraction => refreshedInteraction;

        public string AssetStateLabel
        {
            get => translationsService.GetLabel(Label.ASSETSTATE);
        }

        public string BrandLabel
        {
            get => translationsService.GetLabel(Label.BRAND);
        }

        public string CodeLabel
        {
            // Falls back to the asset-code label when EntityType is null or equals the
            // CONTRACTNUMBER name; any other entity type gets the generic code label.
            get => (Asset?.EntityType == null || Asset?.EntityType == EntityType.CONTRACTNUMBER.ToString() ?
                translationsService.GetLabel(Label.ASSETCODE) : translationsService.GetLabel(Label.CODE));
        }

        public string CriticalityLabel
        {
            get => translationsService.GetLabel(Label.CRITICALITY);
        }

        public string FamilyLabel
        {
            get => translationsService.GetLabel(Label.FAMILY);
        }

        public string LastSyncLabel
        {
            get => translationsService.GetLabel(Label.LAST_SYNC);
        }

        public string LastWorkOrderLabel
        {
            get => translationsService.GetLabel(Label.LAST_WORKORDER);
        }

        public string ModelLabel
        {
            get => translationsService.GetLabel(Label.MODEL);
        }

        public string NameLabel
        {
            get => translationsService.GetLabel(Label.ASSETNAME);
        }

        public string NextWorkOrderLabel
        {
            get => translationsService.GetLabel(Label.NEXT_WORKORDER);
        }

        public string ParentLabel
        {
            // Depends on parentAsset, which only ParentCode or ParentName loads. If this is read
            // before either of them, parentAsset is still null and the ENTITY label is returned.
            get => (parentAsset?.EntityType == EntityType.CONTRACTNUMBER.ToString() ?
                translationsService.GetLabel(Label.CONTRACTNUMBER) : translationsService.GetLabel(Label.ENTITY));
        }

        public string SerialNumberLabel
        {
            get => translationsService.GetLabel(Label.SERIALNUMBER);
        }

        public bool AssetStateVisible
        {
            // Each configurable field is visible only when its control configuration allows it and
            // its value is non-empty. Reading the value getter here can trigger its lazy lookup.
            get => GetControlInfo(ControlIdentifier.ASSETSTATE).Visible && !string.IsNullOrEmpty(AssetStateName);
        }

        public bool BrandVisible
        {
            get => GetControlInfo(ControlIdentifier.BRAND).Visible && !string.IsNullOrEmpty(BrandName);
        }

        public bool CodeVisible
        {
            get => GetControlInfo(ControlIdentifier.CODE).Visible && !string.IsNullOrEmpty(Code);
        }

        public bool CriticalityVisible
        {
            get => GetControlInfo(ControlIdentifier.CRITICALITY).Visible && !string.IsNullOrEmpty(CriticalityName);
        }

        public bool FamilyVisible
        {
            get => GetControlInfo(ControlIdentifier.FAMILY).Visible && !string.IsNullOrEmpty(FamilyName);
        }

        public bool LastSyncInfoVisible
        {
            // The sync line is always shown; LastSyncInfo supplies a fallback text when no date
            // exists.
            get => true;
        }

        public bool LastWorkOrderCodeVisible
        {
            get => !string.IsNullOrEmpty(LastWorkOrderCode);
        }

        public bool LastWorkOrderEndDateVisible
        {
            get => !string.IsNullOrEmpty(LastWorkOrderEndDate);
        }

        public bool LastWorkOrderNameVisible
        {
            get => !string.IsNullOrEmpty(LastWorkOrderName);
        }

        public bool LastWorkOrderStateVisible
        {
            get => !string.IsNullOrEmpty(LastWorkOrderState);
        }

        public bool LastWorkOrderTechnicianVisible
        {
            get => !string.IsNullOrEmpty(LastWorkOrderTechnician);
        }

        public bool LastWorkOrderTypeVisible
        {
            get => !string.IsNullOrEmpty(LastWorkOrderType);
        }

        public bool LastWorkOrderVisible
        {
            // By De Morgan this is true when any of code, name, end date, state or type is
            // non-empty, or when a technician name exists. For example, a work order with only a
            // type still shows the section.
            get => !(!LastWorkOrderCodeVisible && !LastWorkOrderNameVisible && !LastWorkOrderEndDateVisible
                && !LastWorkOrderStateVisible && !LastWorkOrderTypeVisible) || LastWorkOrderTechnicianVisible;
        }

        public bool ModelVisible
        {
            get => GetControlInfo(ControlIdentifier.MODEL).Visible && !string.IsNullOrEmpty(ModelName);
        }

        public bool NameVisible
        {
            get => GetControlInfo(ControlIdentifier.NAME).Visible && !string.IsNullOrEmpty(Name);
        }

        public bool NextWorkOrderBeginDateVisible
        {
            get => !string.IsNullOrEmpty(NextWorkOrderBeginDate);
        }

        public bool NextWorkOrderCodeVisible
        {
            get => !string.IsNullOrEmpty(NextWorkOrderCode);
        }

        public bool NextWorkOrderNameVisible
        {
            get => !string.IsNullOrEmpty(NextWorkOrderName);
        }

        public bool NextWorkOrderStateVisible
        {
            get => !string.IsNullOrEmpty(NextWorkOrderState);
        }

        public bool NextWorkOrderTypeVisible
        {
            get => !string.IsNullOrEmpty(NextWorkOrderType);
        }

        public bool NextWorkOrderVisible
        {
            // True when any of code, name, begin date, state or type is non-empty. The type term
            // joins through the outer OR rather than the inner list, which gives the same result.
            get => !(!NextWorkOrderCodeVisible && !NextWorkOrderNameVisible && !NextWorkOrderBeginDateVisible
                && !NextWorkOrderStateVisible) || NextWorkOrderTypeVisible;
        }

        public bool ParentVisible
        {
            // Shown when either the parent code or name is non-empty, which also triggers loading
            // parentAsset.
            get => GetControlInfo(ControlIdentifier.PARENT).Visible && (!string.IsNullOrEmpty(ParentCode) || !string.IsNullOrEmpty(ParentName));
        }

        public bool SerialNumberVisible
        {
            get => GetControlInfo(ControlIdentifier.SERIALNUMBER).Visible && !string.IsNullOrEmpty(SerialNumber);
        }

        private async Task ExecuteRefresh(CancellationToken cancellationToken)
        {
            // Runs through the parent view model's sync wrapper, so the refresh is coordinated
            // with the parent's other sync work.
            await ParentViewModel.ExecuteSyncFunctionAsync(string.Empty, async () =>
            {
                DownLoadingState = DownloadedFileState.Downloading;
                // The downloading state is raised before the network call so the view can show
                // progress immediately.
                await RaisePropertyChanged(() => DownLoadingState);

                bool isAuthenticationDenied = false;
                try
                {
                    try
                    {
                        // The online call receives the command's cancellation token.
                        var result = await assetsService.GetInterventionInfoOnline(Asset.Id, cancellationToken);

                        if (result != null)
                        {
                            // The new info replaces the old one, and every cache derived from
                            // interventionInfo is reset so the next getter read resolves fresh
                            // ids. Asset-derived caches stay valid and are kept.
                            interventionInfo = result;
                            assetState = null;
                            lastWorkOrderState = null;
                            nextWorkOrderState = null;
                            lastWorkOrderTechnician = null;
                            lastWorkOrderType = null;
                            nextWorkOrderType = null;
                        }
                        else messageDialog.SendLightMessage(translationsService.GetLabel(Label.NO_DATA));
                    }
                    catch (TaskCanceledException)
                    {
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (GMException gmex)
                    {
                        // Only GMException instances carrying an Error are handled. Authentication
                        // denial is checked first, and the error message is shown only when the
                        // user was not denied. Cancellation ends quietly with no message.
                        if (gmex.Error != null)
                        {
                            isAuthenticationDenied = await CheckAuthService.CheckIsAuthenticationDenied(this, gmex, true);
                            if (!isAuthenticationDenied)
                                messageDialog.SendLightMessage(gmex.GetDisplaybleMessage());
                        }
                    }
                }
                finally
                {
                    // When authentication was denied, the state reset, property refresh and
                    // interaction are all skipped. Otherwise they run on success, on no data, on
                    // handled errors and when another exception propagates.
                    if (!isAuthenticationDenied)
                    {
                        DownLoadingState = DownloadedFileState.ToDownload;
                        // Every property is re-raised at once, because many display and visibility
                        // getters depend on the replaced info and the cleared caches.
                        await RaiseAllPropertiesChanged();
                        refreshedInteraction.Raise(true);
                    }
                }
            });
        }

        private ControlInfo GetControlInfo(ControlIdentifier controlIdentifier)
        {
            // The control configuration is keyed by the asset's first body id, or an empty string
            // when there are no bodies.
            var bodyId = Asset?.Bodies?.FirstOrDefault()?.BodyId ?? string.Empty;
            // When no body-specific or shared configuration exists, a default with Visible false
            // is used, so configurable fields stay hidden.
            var info = NewControlService.GetControlInfoForBodyOrShared(controlIdentifier, bodyId, Asset.IsSharedData) ?? GetDefaultControlInfo(controlIdentifier);

            return info;
        }

        private ControlInfo GetDefaultControlInfo(ControlIdentifier controlIdentifier)
        {
            // The default is both hidden and disabled, so a missing configuration never shows a
            // field.
            return new ControlInfo()
            {
                Id = controlIdentifier,
                Enabled = false,
                Visible = false
            };
        }
    }
}
