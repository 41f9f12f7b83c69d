/*
 * Backs a page that edits one work request. Its title, asset, component, cost center, location,
 * body, operating statuses and dates are bindable properties that read from and write to WRequest.
 * Display switches come from back-office parameters read in the constructor, and each field's
 * visible, enabled and required state comes from the control service for the request's current
 * body. Asset, component and cost center are picked on the asset search screen, and the result
 * flows through RefreshCostCenterComponent, which stores the pick and then reconciles the other
 * two fields. Edits raise change notifications for dependent properties and call ParentNeedUpdate,
 * while title typing feeds a background search that fills the suggestion list.
 */
namespace CyveRo.Mobile.Core.ViewModels.WorkRequests
{
    using DMA.Common.Enums;
    using DMA.Common.Models;
    using DMA.Common.ModelsAbstractClass;
    using CyveRo.Mobile.Core.Helpers;
    using CyveRo.Mobile.Core.Interfaces;
    using CyveRo.Mobile.Core.Models;
    using CyveRo.Mobile.Core.ViewModels.Assets;
    using CyveRo.Mobile.Core.ViewModels.Common;
    using MvvmCross.Commands;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;
    using MvvmCross.ViewModels;
    using MvvmCross;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Microsoft.Extensions.Logging;
    
    
    public sealed class WorkRequestInfoViewModel : WorkRequestChildViewModel, IAssetSearch, MvvmCross.ViewModels.IMvxViewModel
    {
        
        /// <summary>
        /// Shared placeholder offered as the "no status" choice in both status pickers. The getters
        /// return this exact instance when nothing matches, so the two status Required checks can
        /// compare by reference. The setters compare by Id and map it back to an empty reference.
        /// </summary>
        private static readonly CyveRo.Mobile.Core.Models.OperatingStatus EmptyOperatingStatus;
        
        private readonly CyveRo.Mobile.Core.Interfaces.IAssetsService assetsService;
        
        private readonly CyveRo.Mobile.Core.Interfaces.IBackOfficeParametersService backOfficeParametersService;
        
        private readonly CyveRo.Mobile.Core.Interfaces.ICultureAndGlobalizationService cultureAndGlobalizationService;
        
        /// <summary>
        /// This and the next two flags are read once in the constructor and never change
        /// afterwards. They gate the visibility of their fields, and the component flag also gates
        /// the component required checks.
        /// </summary>
        private readonly bool displayComponent;
        
        private readonly bool displayDueStartDate;
        
        private readonly bool displayIncidentStartDate;
        
        /// <summary>
        /// Passed unchanged in every search request sent to the asset search screen.
        /// </summary>
        private readonly bool isVerifyItemExist;
        
        private readonly CyveRo.Mobile.Core.Interfaces.IMessageDialog messDial;
        
        private readonly IMvxNavigationService navigationservice;
        
        private readonly CyveRo.Mobile.Core.Interfaces.ITranslationsService transService;
        
        private readonly CyveRo.Mobile.Core.Interfaces.IWorkRequestTitleService workRequestTitleService;
        
        private readonly CyveRo.Mobile.Core.Interfaces.IWReqSyncService wreqSyncService;
        
        /// <summary>
        /// The loaded back-office items for the asset, component and cost center. A null here means
        /// no item is linked; the request may then still hold a typed code with an empty id, and
        /// the FullText properties fall back to that code.
        /// </summary>
        private BackOfficeAsset asset;
        
        private BackOfficeAsset component;
        
        private BackOfficeAsset costCenter;
        
        /// <summary>
        /// Starts from the works parameters, but InitializeChild turns it off when the request has
        /// a default cost center. It also gates RefreshCostCenter and RefreshComponentFromAsset, so
        /// while it is off, picking an asset or cost center reconciles nothing.
        /// </summary>
        private bool displayCostCenter;
        
        private List<string> autoCompleteTitleSuggestions;
        
        /// <summary>
        /// Parent id of the linked asset. It is empty once the asset is cleared or linked to
        /// nothing.
        /// </summary>
        private string assetParentId;
        
        private bool assetReadOnly;
        
        private bool componentSelected;
        
        private bool costCenterSelected;
        
        /// <summary>
        /// Each command field is filled on the first read of its public getter and reused
        /// afterwards.
        /// </summary>
        private IMvxCommand<string> chooseTitleCommand;
        
        private IMvxAsyncCommand clearAssetCommand;
        
        private IMvxAsyncCommand clearComponentCommand;
        
        private IMvxAsyncCommand clearCostCenterCommand;
        
        private MvxCommand clearIncidentStartTimeCommand;
        
        private MvxAsyncCommand editDateCommand;
        
        private IMvxAsyncCommand searchAssetCommand;
        
        private IMvxAsyncCommand searchComponentCommand;
        
        private IMvxAsyncCommand searchCostCenterCommand;
        
        private IMvxAsyncCommand setIncidentStartDateCommand;
        
        private IMvxAsyncCommand setIncidentStartTimeCommand;
        
        /// <summary>
        /// Shared by PartialTitleDroid and PartialTitleIos, so both platforms edit and search the
        /// same text. It becomes null after PartialTitleDroid receives an empty value.
        /// </summary>
        private string partialTitle = string.Empty;

        private bool titlesVisible = false;
        
        /// <summary>
        /// Overrides, rather than combines with, the control-service visibility of both component
        /// fields in ComponentCodeRight and ComponentOperatingStatusRight.
        /// </summary>
        private bool ComponentVisible
        {
            get
            {
                return this.displayComponent;
            }
        }

        /// <summary>
        /// Runs once for the type, so every instance shares the same placeholder object, and
        /// reference comparisons against it hold across instances.
        /// </summary>
        static WorkRequestInfoViewModel()
        {
            EmptyOperatingStatus = new CyveRo.Mobile.Core.Models.OperatingStatus()
            {
                Id = "ABCD"
            };
        }
        
        /// <summary>
        /// Stores the services and reads the works and asset parameters once. The display and
        /// read-only flags taken here are not reread later; only AssetOperatingStatusRequired and
        /// AssetOperatingStatusRight query the works parameters again on each read.
        /// </summary>
        public WorkRequestInfoViewModel(CyveRo.Mobile.Core.Interfaces.ICheckAuthService checkAuthService, CyveRo.Mobile.Core.Interfaces.ICurrentEditingDocument currentEditingDocument, CyveRo.Mobile.Core.Interfaces.ITranslationsService transService, CyveRo.Mobile.Core.Interfaces.IWorkRequestTitleService workRequestTitleService, CyveRo.Mobile.Core.Interfaces.ICultureAndGlobalizationService cultureAndGlobalizationService, IMvxLogProvider mvxLogProvider, IMvxNavigationService navigationservice, CyveRo.Mobile.Core.Interfaces.IBackOfficeParametersService backOfficeParametersService, CyveRo.Mobile.Core.Interfaces.IMessageDialog messDial, CyveRo.Mobile.Core.Interfaces.IWReqSyncService wreqSyncService, CyveRo.Mobile.Core.Interfaces.IAssetsService assetsService, CyveRo.Mobile.Core.Interfaces.INewControlService newControlService) : 
                base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.transService = transService;
            this.workRequestTitleService = workRequestTitleService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.navigationservice = navigationservice;
            this.backOfficeParametersService = backOfficeParametersService;
            this.assetsService = assetsService;
            this.messDial = messDial;
            this.wreqSyncService = wreqSyncService;
            CyveRo.Mobile.Core.Interfaces.WorksParameters worksParameters = this.backOfficeParametersService.GetWorksParameters();
            this.displayCostCenter = worksParameters.DisplayCostCenter;
            this.displayComponent = worksParameters.DisplayComponent;
            this.displayDueStartDate = worksParameters.DisplayDueStartDate;
            this.displayIncidentStartDate = worksParameters.DisplayIncidentStartDate;
            this.assetReadOnly = worksParameters.AssetReadOnly;
            this.ComponentReadOnly = worksParameters.ComponentReadOnly;
            this.CostCenterReadOnly = worksParameters.CostCenterReadOnly;
            this.isVerifyItemExist = this.backOfficeParametersService.GetAssetParameters().IsVerifyItemExist;
        }
        
        /// <summary>
        /// Loads the linked items for the ids stored on the request, so the full-text properties
        /// can show code plus designation; fields with an empty id stay plain codes. Seeding
        /// PartialTitleIos with the current title starts a background suggestion search whenever
        /// that title is non-empty.
        /// </summary>
        public override async Task InitializeChild()
        {
            this.PartialTitleIos = this.Title;
            if (!string.IsNullOrEmpty(this.WRequest.AssetId))
            {
                this.asset = await this.assetsService.GetAssetLight(this.WRequest.AssetId);
                // When the request has an asset id but no code yet, the code is copied from the
                // loaded asset and the asset bindings are refreshed.
                if (this.asset != null & string.IsNullOrEmpty(this.WRequest.AssetCode))
                {
                    this.WRequest.AssetCode = this.asset.Code;
                    this.RaiseAssetChange();
                }
            }

            if (!string.IsNullOrEmpty(this.WRequest.ComponentId))
                this.component = await this.assetsService.GetAssetLight(this.WRequest.ComponentId);
                
            if (!string.IsNullOrEmpty(this.WRequest.CostCenterId))
                this.costCenter = await this.assetsService.GetAssetLight(this.WRequest.CostCenterId);

            // A default cost center on the request hides the cost-center field. displayCostCenter
            // becomes false, which also switches off the cost-center required check and the
            // asset/cost-center reconciliation. The default is copied into the code only when none
            // is set; for example, DefaultCostCenter "X" with an empty RefCostCenter leaves the
            // field hidden and RefCostCenter set to "X".
            if (this.displayCostCenter)
            {
                this.displayCostCenter = string.IsNullOrEmpty(this.WRequest.DefaultCostCenter);
                if (string.IsNullOrEmpty(this.CostCenterName))
                    this.CostCenterName = this.WRequest.DefaultCostCenter;
            }
        }

        /// <summary>
        /// Method-group wrapper so Task.Run can start the search. It reads partialTitle when the
        /// task actually runs, which may be a newer value than the one that triggered it.
        /// </summary>
        private async Task SearchTitleFromPartialTitle() {
            await this.BeginSearchTitle(this.partialTitle);
        }

        /// <summary>
        /// Never returns null: a null backing list is replaced with an empty one on read. Setting
        /// always raises the change, even when the same list is assigned again.
        /// </summary>
        public List<string> AutoCompleteTitleSuggestions
        {
            get
            {
                this.autoCompleteTitleSuggestions = (this.autoCompleteTitleSuggestions ?? new List<string>());
                return this.autoCompleteTitleSuggestions;
            }
            set
            {
                this.autoCompleteTitleSuggestions = value;
                this.RaisePropertyChanged(() => this.AutoCompleteTitleSuggestions);
            }
        }
        
        /// <summary>
        /// Android entry point. Every non-empty assignment starts a new background search, even for
        /// an unchanged value, and earlier searches are neither awaited nor cancelled, so whichever
        /// finishes last sets the suggestions. Null or empty input stores null and hides the list.
        /// </summary>
        public string PartialTitleDroid
        {
            get
            {
                return this.partialTitle;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.partialTitle = null;
                    this.SetTitlesSuggestionsEmpty();
                }
                else
                {
                    this.partialTitle = value;
                    Task.Run(this.SearchTitleFromPartialTitle);
                }
            }
        }

        /// <summary>
        /// Same wrapper as SearchTitleFromPartialTitle, used by the iOS setter; it also reads the
        /// field at run time.
        /// </summary>
        private async Task SearchTitleFromPartialTitleIos() {
            await this.BeginSearchTitle(this.partialTitle);
        }

        /// <summary>
        /// iOS entry point. Only a value that differs from the stored one is kept and acted on: an
        /// empty value hides the suggestions, and any other value starts a background search.
        /// ExecuteChooseTitle also writes here after a pick.
        /// </summary>
        public string PartialTitleIos
        {
            get
            {
                return this.partialTitle;
            }
            set
            {
                if (value != this.partialTitle)
                {
                    this.partialTitle = value;
                    if (string.IsNullOrEmpty(value))
                        this.SetTitlesSuggestionsEmpty();
                    else
                        Task.Run(this.SearchTitleFromPartialTitleIos);
                }
            }
        }

        /// <summary>
        /// The setter is private, so only the search code changes this flag; SetProperty raises the
        /// change only when the value differs.
        /// </summary>
        public bool TitlesVisible
        {
            get
            {
                return this.titlesVisible;
            }
            private set
            {
                this.SetProperty<bool>(ref this.titlesVisible, value, "TitlesVisible");
            }
        }

        /// <summary>
        /// Only clears the suggestions when the text is empty or the view is disabled. Otherwise
        /// matching runs on a thread-pool task, so the property changes it raises come from a
        /// background thread. Any exception there is only logged at trace level and leaves the
        /// previous suggestions in place.
        /// </summary>
        private async Task BeginSearchTitle(string text)
        {
            if (!string.IsNullOrEmpty(text) && this.ViewIsEnabled)
            {
                await Task.Run(delegate ()
                {
                    try
                    {

                        // A single character is kept as typed, so " " still searches for a space.
                        // Longer text loses leading spaces only; for example, "  pu" becomes "pu"
                        // and then "PU" on the next line.
                        if (text.Length > 1)
                            text = text.TrimStart();
                        text = text.ToUpper().RemoveDiacritics();
                        // Case- and accent-insensitive substring match: both sides are uppercased
                        // and stripped of diacritics. At most ten matching titles are returned,
                        // sorted by their original Value.
                        var ret = Titles.Where(x => x.Value.ToUpper().RemoveDiacritics().Contains(text)).OrderBy(x => x.Value).Take(10).Select(x => x.Value).ToList();
                        if (ret.Count > 0)
                        {
                            this.AutoCompleteTitleSuggestions = ret;
                            // The list is hidden when the only match equals the typed text,
                            // meaning the title is already complete. For example, with titles
                            // "Pump" and "Pump leak", typing "pump" gives two matches and the list
                            // is shown; with only "Pump" known, the single exact match hides it. A
                            // single match that is not exact keeps the list shown.
                            if ((ret.Count == 1) && (text == ret[0].ToUpper().RemoveDiacritics()))
                                this.TitlesVisible = false;
                            else
                                this.TitlesVisible = true;
                        }
                        else
                            this.SetTitlesSuggestionsEmpty();
                    }
                    catch (Exception ex)
                    {
                        this.MvxLog.Trace($"{ex}");
                    }
                });
            }
            else
                this.SetTitlesSuggestionsEmpty();
        }
        
        /// <summary>
        /// Assigns a fresh empty list instead of clearing the old one, so bindings always receive a
        /// change event.
        /// </summary>
        private void SetTitlesSuggestionsEmpty()
        {
            this.AutoCompleteTitleSuggestions = new List<string>();
            this.TitlesVisible = false;
        }

        /// <summary>
        /// Shows code plus designation, formatted by the culture service, when an asset is linked;
        /// otherwise it shows the bare code stored on the request. Writes are ignored while an
        /// asset is linked and otherwise go through AssetName.
        /// </summary>
        public string AssetFullText
        {
            get
            {
                if(this.asset != null)
                    return cultureAndGlobalizationService.GetFullTextWhenObjectSelected(asset.Code, asset.Designation);
                return WRequest?.AssetCode ?? string.Empty;
            }
            set
            {
                if (this.asset == null)
                    this.AssetName = value;
            }
        }
        
        /// <summary>
        /// Writing clears AssetId, so a typed value is kept as a free-text code with no back-office
        /// link. Unlike the getter, the setter assumes WRequest is set.
        /// </summary>
        public string AssetName
        {
            get
            {
                if (this.WRequest != null)
                    return this.WRequest.AssetCode;
                return string.Empty;
            }
            set
            {
                this.WRequest.AssetId = string.Empty;
                this.WRequest.AssetCode = value;
                this.RaiseAssetChange();
                this.ParentNeedUpdate();
            }
        }
        
        /// <summary>
        /// The setter refreshes the location bindings and the overall Required flag through
        /// RaiseLocalisationChange. It assumes WRequest is set.
        /// </summary>
        public string Localisation
        {
            get
            {
                if (this.WRequest != null)
                    return this.WRequest.Localisation;
                return string.Empty;
            }
            set
            {
                this.WRequest.Localisation = value;
                this.RaiseLocalisationChange();
            }
        }
        
        /// <summary>
        /// Resolves the request's status id against the synced asset statuses. An empty id, a
        /// missing request or an id not in that list yields the shared placeholder. Setting null or
        /// the placeholder stores an empty id, and any other status stores its Id. The value and
        /// its required flag are then re-raised and the parent is told to update.
        /// </summary>
        public OperatingStatus AssetOperatingStatus
        {
            get
            {
                if (this.WRequest == null || string.IsNullOrEmpty(this.WRequest.RefAssetOperatingStatus))
                    return WorkRequestInfoViewModel.EmptyOperatingStatus;
                return this.wreqSyncService.AssetOperatingStatus.FirstOrDefault<OperatingStatus>((OperatingStatus x) => x.Id == this.WRequest.RefAssetOperatingStatus) ?? WorkRequestInfoViewModel.EmptyOperatingStatus;
            }
            set
            {
                if (this.WRequest != null)
                {
                    if (value != null && value.Id != WorkRequestInfoViewModel.EmptyOperatingStatus.Id)
                        this.WRequest.RefAssetOperatingStatus = value.Id;
                    else
                        this.WRequest.RefAssetOperatingStatus = string.Empty;
                    this.RaisePropertyChanged(() => this.AssetOperatingStatus);
                    this.RaisePropertyChanged(() => this.AssetOperatingStatusRequired);
                    this.ParentNeedUpdate();
                }
            }
        }

        /// <summary>
        /// Builds a new list on every read. The placeholder comes first, so the picker always
        /// offers an empty choice, followed by the synced statuses ordered by Value. A null synced
        /// list yields just the placeholder.
        /// </summary>
        public List<OperatingStatus> AssetOperatingStatuses
        {
            get
            {
                List<OperatingStatus> operatingStatuses = new List<OperatingStatus>()
                {
                    WorkRequestInfoViewModel.EmptyOperatingStatus
                };
                if (this.wreqSyncService.AssetOperatingStatus != null)
                    operatingStatuses.AddRange(from o in this.wreqSyncService.AssetOperatingStatus
                                               orderby o.Value
                                               select o);
                return operatingStatuses;
            }
        }
        
        /// <summary>
        /// True only while the parameter flag is set and no back-office asset is linked; once an
        /// asset is linked this reports false.
        /// </summary>
        public bool AssetReadOnly
        {
            get
            {
                return this.assetReadOnly && !this.AssetSelected;
            }
        }
        
        public bool AssetSelected
        {
            get
            {
                return this.asset != null;
            }
        }

        public List<Body> Bodies
        {
            get
            {
                return this.wreqSyncService.Bodies;
            }
        }
        
        /// <summary>
        /// The getter returns null when the request's RefBody matches no synced body. The setter
        /// cannot await, so it starts a fire-and-forget task. The sync service checks the request
        /// against the new body, and its result is stored in the shared editing document under
        /// WorkRequestId. The asset is then reloaded from the request's AssetId, or unlinked when
        /// there is none.
        /// </summary>
        public Body Body
        {
            get
            {
                Body body = this.wreqSyncService.Bodies.FirstOrDefault<Body>((Body x) => x.Id == this.WRequest.RefBody);
                return body;
            }
            set
            {
                Func<Task> changeBody = async () => {
                    try
                    {
                        AppWorkRequest workrequest = await this.wreqSyncService.VerifyWorkOrderOnBodyChange(this.AppWRequest, value);
                        CurrentEditingDocument.WorkRequests[WorkRequestId] = workrequest;
                        if (!string.IsNullOrEmpty(WRequest.AssetId))
                        {
                            // A null load still goes through the Asset case of
                            // AffectBackOfficeAsset, which clears the asset link, id, code and
                            // parent id.
                            BackOfficeAsset ret = await assetsService.GetAssetLight(WRequest.AssetId);
                            AffectBackOfficeAsset(ret, EntityType.Asset);
                        }
                        else
                        {
                            asset = null;
                            RaiseAssetChange();
                        }
                    }
                    catch (Exception ex)
                    {
                        this.MvxLog.Trace($"{ex}");
                    }
                    // Kept as a separate try so the parent is notified of the body change even
                    // when the check above failed.
                    try
                    {
                        await ParentViewModel.RaiseBodyChange();
                    }
                    catch (Exception ex)
                    {
                        this.MvxLog.Trace($"{ex}");
                    }
                };
                _ = changeBody();
            }
        }
        
        public string BodyName
        {
            get
            {
                return this.wreqSyncService.GetBodyName(this.WRequest);
            }
        }

        /// <summary>
        /// Same pattern as AssetFullText, over the component and RefComponent. Writes are ignored
        /// while a component is linked.
        /// </summary>
        public string ComponentFullText
        {
            get
            {
                if(this.component != null)
                    return cultureAndGlobalizationService.GetFullTextWhenObjectSelected(component.Code, component.Designation);
                return WRequest?.RefComponent ?? string.Empty;
            }
            set
            {
                if (this.component == null)
                    this.ComponentName = value;
            }
        }

        /// <summary>
        /// The getter assumes WRequest is set. Writing leaves ComponentId as it is;
        /// RaiseComponentChange drops the linked component when the new code is empty.
        /// </summary>
        public string ComponentName
        {
            get
            {
                return this.WRequest.RefComponent;
            }
            set
            {
                this.WRequest.RefComponent = value;
                this.RaiseComponentChange();
            }
        }
        
        /// <summary>
        /// Same resolution and placeholder handling as AssetOperatingStatus, over the synced
        /// component statuses and RefComponentOperatingStatus.
        /// </summary>
        public OperatingStatus ComponentOperatingStatus
        {
            get
            {
                if (this.WRequest == null || string.IsNullOrEmpty(this.WRequest.RefComponentOperatingStatus))
                    return WorkRequestInfoViewModel.EmptyOperatingStatus;
                return this.wreqSyncService.ComponentOperatingStatus.FirstOrDefault<OperatingStatus>((OperatingStatus x) => x.Id == this.WRequest.RefComponentOperatingStatus) ?? WorkRequestInfoViewModel.EmptyOperatingStatus;
            }
            set
            {
                if (this.WRequest != null)
                {
                    if (value != null && value.Id != WorkRequestInfoViewModel.EmptyOperatingStatus.Id)
                        this.WRequest.RefComponentOperatingStatus = value.Id;
                    else
                        this.WRequest.RefComponentOperatingStatus = string.Empty;
                    this.RaisePropertyChanged(() => this.ComponentOperatingStatus);
                    this.RaisePropertyChanged(() => this.ComponentOperatingStatusRequired);
                    this.ParentNeedUpdate();
                }
            }
        }

        /// <summary>
        /// New list on each read: the placeholder first, then the synced component statuses ordered
        /// by Value.
        /// </summary>
        public List<OperatingStatus> ComponentOperatingStatuses
        {
            get
            {
                List<OperatingStatus> operatingStatuses = new List<OperatingStatus>()
                {
                    WorkRequestInfoViewModel.EmptyOperatingStatus
                };
                if (this.wreqSyncService.ComponentOperatingStatus != null)
                    operatingStatuses.AddRange(from o in this.wreqSyncService.ComponentOperatingStatus
                                               orderby o.Value
                                               select o);
                return operatingStatuses;
            }
        }
        
        /// <summary>
        /// Set from the works parameters in the constructor. As a plain auto-property it raises no
        /// change of its own; RaiseComponentChange re-raises it.
        /// </summary>
        public bool ComponentReadOnly
        {
            get; set;
        }
        
        public bool ComponentSelected
        {
            get
            {
                return this.component != null;
            }
        }
        
        /// <summary>
        /// Same pattern as AssetFullText, over the cost center and RefCostCenter.
        /// </summary>
        public string CostCenterFullText
        {
            get
            {
                if (this.costCenter != null)
                    return cultureAndGlobalizationService.GetFullTextWhenObjectSelected(costCenter.Code, costCenter.Designation);
                return this.WRequest?.RefCostCenter ?? string.Empty;
            }
            set
            {
                if (this.costCenter == null)
                    this.CostCenterName = value;
            }
        }

        /// <summary>
        /// Writes are ignored when no request is loaded. Like ComponentName, writing leaves
        /// CostCenterId as it is.
        /// </summary>
        public string CostCenterName
        {
            get
            {
                if (this.WRequest != null)
                    return this.WRequest.RefCostCenter;
                return string.Empty;
            }
            set
            {
                if (this.WRequest != null)
                {
                    this.WRequest.RefCostCenter = value;
                    this.RaiseCostCenterChange();
                }
            }
        }
        
        /// <summary>
        /// Set once in the constructor; RaiseCostCenterChange re-raises it.
        /// </summary>
        public bool CostCenterReadOnly
        {
            get; set;
        }
        
        public bool CostCenterSelected
        {
            get
            {
                return this.costCenter != null;
            }
        }
        
        /// <summary>
        /// Falls back to the culture service's current time when no request is loaded.
        /// </summary>
        public string CreationDate
        {
            get
            {
                var creationDate = this.WRequest != null ? this.WRequest.CreationDate : this.cultureAndGlobalizationService.GetDateTimeOffsetNow();
                return this.cultureAndGlobalizationService.DisplayDateAndTime(creationDate);
            }
        }

        /// <summary>
        /// The setter also re-raises DescRequired and Required, so the required markers follow the
        /// text.
        /// </summary>
        public string Description
        {
            get
            {
                if (this.WRequest != null)
                    return this.WRequest.Description;
                return string.Empty;
            }
            set
            {
                if (this.WRequest != null)
                {
                    this.WRequest.Description = value;
                    this.RaisePropertyChanged(() => this.Description);
                    this.RaisePropertyChanged(() => this.DescRequired);
                    this.RaisePropertyChanged(() => this.Required);
                    this.ParentNeedUpdate();
                }
            }
        }

        /// <summary>
        /// Formats the due start date only, with no time. Reading it assumes WRequest is set.
        /// </summary>
        public string DueStartDateString
        {
            get
            {
                return this.cultureAndGlobalizationService.DisplayDate(this.DueStartDate);
            }
        }

        /// <summary>
        /// An IncidentStartDate equal to DateTimeOffset.MinValue means the date is unset; the label
        /// then shows the date taken from UtcNow.
        /// </summary>
        public string IncidentStartDateName
        {
            get
            {
                var incidentStartDate = this.cultureAndGlobalizationService.DisplayDate(DateTimeOffset.UtcNow);

                if (this.WRequest != null && !this.WRequest.IncidentStartDate.Equals(DateTimeOffset.MinValue))
                {
                    incidentStartDate = this.cultureAndGlobalizationService.DisplayDate(this.WRequest.IncidentStartDate);
                }

                return incidentStartDate;
            }
        }

        /// <summary>
        /// Uses the same unset marker as the date label, but the fallback time comes from the local
        /// DateTimeOffset.Now.
        /// </summary>
        public string IncidentStartTimeName
        {
            get
            {
                var incidentStartTime = this.cultureAndGlobalizationService.DisplayTime(DateTimeOffset.Now);

                if (this.WRequest != null && !this.WRequest.IncidentStartDate.Equals(DateTimeOffset.MinValue))
                {
                    incidentStartTime = this.cultureAndGlobalizationService.DisplayTime(this.WRequest.IncidentStartDate);
                }

                return incidentStartTime;
            }
        }

        /// <summary>
        /// True when any field's required check holds. For example, an empty title that the control
        /// service marks as required makes this true whatever the rest holds; when every other
        /// check is false, the result is just LocalisationRequired. Body never takes part.
        /// </summary>
        public override bool Required
        {
            get
            {
                if (!this.TitleRequired && !this.AssetCodeRequired && !this.AssetOperatingStatusRequired && !this.DescRequired && !this.CostCenterCodeRequired && !this.ComponentCodeRequired && !this.ComponentOperatingStatusRequired)
                    return this.LocalisationRequired;
                return true;
            }
        }

        /// <summary>
        /// The setter re-raises TitleRequired and Required but leaves partialTitle alone, so the
        /// suggestion text is set separately, as ExecuteChooseTitle does.
        /// </summary>
        public string Title
        {
            get
            {
                if (this.WRequest != null)
                    return this.WRequest.Title;
                return string.Empty;
            }
            set
            {
                if (this.WRequest != null)
                {
                    this.WRequest.Title = value;
                    this.RaisePropertyChanged(() => this.Title);
                    this.RaisePropertyChanged(() => this.TitleRequired);
                    this.RaisePropertyChanged(() => this.Required);
                    this.ParentNeedUpdate();
                }
            }
        }
        /// <summary>
        /// The translated incident label in upper case.
        /// </summary>
        public override string ViewTitle
        {
            get
            {
                return this.transService.GetLabel(Label.Incident).ToUpper();
            }
        }
        /// <summary>
        /// AssetCodeLabel and AssetLabel return the same translated label.
        /// </summary>
        public string AssetCodeLabel
        {
            get
            {
                return this.transService.GetLabel(Label.Asset);
            }
        }
        public string AssetLabel
        {
            get
            {
                return this.transService.GetLabel(Label.Asset);
            }
        }
        
        public string LocalisationLabel
        {
            get
            {
                return this.transService.GetLabel(Label.Location);
            }
        }
        
        public string AssetOperatingStatusLabel
        {
            get
            {
                return this.transService.GetLabel(Label.Status);
            }
        }
        
        public string BodyLabel
        {
            get
            {
                return this.transService.GetLabel(Label.AssetManagementCenter);
            }
        }
        
        public string ComponentCodeLabel
        {
            get
            {
                return this.transService.GetLabel(Label.Component);
            }
        }
        
        public string ComponentOperatingStatusLabel
        {
            get
            {
                return this.transService.GetLabel(Label.ComponentStatus);
            }
        }
        
        public string CostCenterCodeLabel
        {
            get
            {
                return this.transService.GetLabel(Label.CostCenterCode);
            }
        }
        
        public string CostCenterLabel
        {
            get
            {
                return this.transService.GetLabel(Label.CostCenter);
            }
        }
        
        public string CreationDateLabel
        {
            get
            {
                return this.transService.GetLabel(Label.CreationDate);
            }
        }
        
        public string DescriptionLabel
        {
            get
            {
                return this.transService.GetLabel(Label.Description);
            }
        }
        
        public string DueStartDateLabel
        {
            get
            {
                return this.transService.GetLabel(Label.RealispDate);
            }
        }
        
        public string IncidentStartDateLabel
        {
            get
            {
                return this.transService.GetLabel(Label.DateBegin);
            }
        }
        
        public string TitleLabel
        {
            get
            {
                return this.transService.GetLabel(Label.Title);
            }
        }
        
        /// <summary>
        /// Each Required check below holds only when the value is empty and the control service
        /// marks that control as required. The component and cost-center checks also need their
        /// field to be displayed.
        /// </summary>
        public bool AssetCodeRequired
        {
            get
            {
                return string.IsNullOrEmpty(this.AssetName) && this.NewControlService.IsRequired(ControlIdentifier.Code_Asset);
            }
        }
        
        public bool LocalisationRequired
        {
            get
            {
                return string.IsNullOrEmpty(this.Localisation) && this.NewControlService.IsRequired(ControlIdentifier.Localisation);
            }
        }
        
        /// <summary>
        /// Compares by reference with the placeholder that AssetOperatingStatus returns. It also
        /// rereads DisplayAssetOperatingStatus on every call.
        /// </summary>
        public bool AssetOperatingStatusRequired
        {
            get
            {
                return this.AssetOperatingStatus == WorkRequestInfoViewModel.EmptyOperatingStatus && this.NewControlService.IsRequired(ControlIdentifier.Status_Asset) && this.backOfficeParametersService.GetWorksParameters().DisplayAssetOperatingStatus;
            }
        }
        /// <summary>
        /// Body is never reported as missing.
        /// </summary>
        public bool BodyRequired
        {
            get { return false; }
        }
        
        /// <summary>
        /// Uses displayComponent, so a hidden component field never counts as missing.
        /// </summary>
        public bool ComponentCodeRequired
        {
            get
            {
                return string.IsNullOrEmpty(this.ComponentName) && this.NewControlService.IsRequired(ControlIdentifier.Code_Component) && this.displayComponent;
            }
        }
        
        public bool ComponentOperatingStatusRequired
        {
            get
            {
                // Like the component code, this is gated on displayComponent, so it does not
                // count towards Required while the field is hidden.
                return (this.ComponentOperatingStatus == WorkRequestInfoViewModel.EmptyOperatingStatus) && this.NewControlService.IsRequired(ControlIdentifier.Status_Component) && this.displayComponent;
            }
        }
        
        /// <summary>
        /// Uses displayCostCenter, which InitializeChild turns off when a default cost center
        /// exists.
        /// </summary>
        public bool CostCenterCodeRequired
        {
            get
            {
                return string.IsNullOrEmpty(this.CostCenterName) && this.NewControlService.IsRequired(ControlIdentifier.Code_CostCenter) && this.displayCostCenter;
            }
        }
        
        public bool DescRequired
        {
            get
            {
                return string.IsNullOrEmpty(this.Description) && this.NewControlService.IsRequired(ControlIdentifier.Description);
            }
        }
        
        public bool TitleRequired
        {
            get
            {
                return string.IsNullOrEmpty(this.Title) && this.NewControlService.IsRequired(ControlIdentifier.Title);
            }
        }

        /// <summary>
        /// Both status Enabled flags need an enabled view and the control for the request's current
        /// body to be enabled, so changing the body can change them.
        /// </summary>
        public bool AssetOperatingStatusEnabled
        {
            get
            {
                return this.ViewIsEnabled && this.NewControlService.GetControlInfoForBody(ControlIdentifier.Status_Asset, this.WRequest.RefBody).Enabled;
            }
        }
        
        public bool ComponentOperatingStatusEnabled
        {
            get
            {
                return this.ViewIsEnabled && this.NewControlService.GetControlInfoForBody(ControlIdentifier.Status_Component, this.WRequest.RefBody).Enabled;
            }
        }
        
        /// <summary>
        /// Each Right property fetches the control info for the current body and then narrows it
        /// with this page's state. The &amp;= can only turn Enabled off, never on; for example, a
        /// control that is enabled on a disabled view reports false.
        /// </summary>
        public ControlInfo AssetCodeRight
        {
            get
            {
                ControlInfo controlInfoForBody = this.NewControlService.GetControlInfoForBody(ControlIdentifier.Code_Asset, this.WRequest.RefBody);
                controlInfoForBody.Enabled &= this.ViewIsEnabled;
                return controlInfoForBody;
            }
        }
        
        public ControlInfo LocalisationRight
        {
            get
            {
                ControlInfo controlInfoForBody = this.NewControlService.GetControlInfoForBody(ControlIdentifier.Localisation, this.WRequest.RefBody);
                controlInfoForBody.Enabled &= this.ViewIsEnabled;
                // Location is shown only when the control is visible and the work-requests
                // parameter LocalisationVisible is set.
                controlInfoForBody.Visible &= this.backOfficeParametersService.GetWorkRequestsParameters().LocalisationVisible;
                return controlInfoForBody;
            }
        }
        public ControlInfo AssetOperatingStatusRight
        {
            get
            {
                ControlInfo controlInfoForBody = this.NewControlService.GetControlInfoForBody(ControlIdentifier.Status_Asset, this.WRequest.RefBody);
                // Visibility also needs DisplayAssetOperatingStatus. Enabled is left as the
                // control service returned it; the view's enabled state is applied separately in
                // AssetOperatingStatusEnabled.
                controlInfoForBody.Visible &= this.backOfficeParametersService.GetWorksParameters().DisplayAssetOperatingStatus;
                return controlInfoForBody;
            }
        }
        
        /// <summary>
        /// The body label stays visible whenever either the body picker or the read-only body name
        /// is shown.
        /// </summary>
        public bool BodyLabelVisible
        {
            get
            {
                return this.BodyRight.Visible || this.BodyNameRight.Visible;
            }
        }

        /// <summary>
        /// The read-only body name is shown only for requests that are not an AppWorkRequest, and
        /// its text comes from BodyName.
        /// </summary>
        public ControlInfo BodyNameRight
        {
            get
            {
                ControlInfo controlInfoForBody = this.NewControlService.GetControlInfoForBody(ControlIdentifier.BodyOperate, this.WRequest.RefBody);
                controlInfoForBody.Visible = controlInfoForBody.Visible && !(this.WRequest is AppWorkRequest);
                return controlInfoForBody;
            }
        }

        /// <summary>
        /// The body picker is shown only for an AppWorkRequest. It is enabled only if it is
        /// visible, the view is enabled and more than one body is synced; with a single body it
        /// stays disabled.
        /// </summary>
        public ControlInfo BodyRight
        {
            get
            {
                ControlInfo controlInfoForBody = this.NewControlService.GetControlInfoForBody(ControlIdentifier.BodyOperate, this.WRequest.RefBody);
                controlInfoForBody.Visible = (controlInfoForBody.Visible && this.WRequest is AppWorkRequest);
                controlInfoForBody.Enabled &= controlInfoForBody.Visible && this.ViewIsEnabled && (this.Bodies.Count > 1);
                return controlInfoForBody;
            }
        }
        
        public ControlInfo ComponentCodeRight
        {
            get
            {
                ControlInfo controlInfoForBody = this.NewControlService.GetControlInfoForBody(ControlIdentifier.Code_Component, this.WRequest.RefBody);
                // Visible is overwritten with displayComponent, so a control the service hides is
                // still shown when the parameter is on.
                controlInfoForBody.Visible = this.ComponentVisible;
                controlInfoForBody.Enabled &= this.ViewIsEnabled;
                return controlInfoForBody;
            }
        }
        
        public ControlInfo ComponentOperatingStatusRight
        {
            get
            {
                ControlInfo controlInfoForBody = this.NewControlService.GetControlInfoForBody(ControlIdentifier.Status_Component, this.WRequest.RefBody);
                // Also overwritten with displayComponent; Enabled is handled by
                // ComponentOperatingStatusEnabled.
                controlInfoForBody.Visible = this.ComponentVisible;
                return controlInfoForBody;
            }
        }
        
        public ControlInfo CostCenterCodeRight
        {
            get
            {
                ControlInfo controlInfoForBody = this.NewControlService.GetControlInfoForBody(ControlIdentifier.Code_CostCenter, this.WRequest.RefBody);
                // Overwritten with displayCostCenter, which may have been turned off in
                // InitializeChild.
                controlInfoForBody.Visible = this.displayCostCenter;
                controlInfoForBody.Enabled &= this.ViewIsEnabled;
                return controlInfoForBody;
            }
        }
        
        public ControlInfo CreationDateRight
        {
            get
            {
                ControlInfo controlInfoForBody = this.NewControlService.GetControlInfoForBody(ControlIdentifier.CreationDate, this.WRequest.RefBody);
                controlInfoForBody.Enabled &= this.ViewIsEnabled;
                return controlInfoForBody;
            }
        }
        
        public ControlInfo DescRight
        {
            get
            {
                ControlInfo controlInfoForBody = this.NewControlService.GetControlInfoForBody(ControlIdentifier.Description, this.WRequest.RefBody);
                controlInfoForBody.Enabled &= this.ViewIsEnabled;
                return controlInfoForBody;
            }
        }
        
        /// <summary>
        /// Depends only on the view's enabled state, not on the control service.
        /// </summary>
        public bool DueStartDateEnabled
        {
            get
            {
                return this.ViewIsEnabled;
            }
        }
        
        public ControlInfo DueStartDateRight
        {
            get
            {
                ControlInfo controlInfoForBody = this.NewControlService.GetControlInfoForBody(ControlIdentifier.RealispDate, this.WRequest.RefBody);
                // Overwritten with the constructor's displayDueStartDate flag.
                controlInfoForBody.Visible = this.displayDueStartDate;
                return controlInfoForBody;
            }
        }
        
        public bool IncidentStartDateEnabled
        {
            get
            {
                return this.ViewIsEnabled;
            }
        }
        
        public ControlInfo IncidentStartDateRight
        {
            get
            {
                ControlInfo controlInfoForBody = this.NewControlService.GetControlInfoForBody(ControlIdentifier.DateBegin, this.WRequest.RefBody);
                // Only narrows: the field is shown when the control is visible and the parameter
                // allows it.
                if (controlInfoForBody.Visible)
                    controlInfoForBody.Visible = this.displayIncidentStartDate;
                return controlInfoForBody;
            }
        }
        
        public ControlInfo TitleRight
        {
            get
            {
                ControlInfo controlInfoForBody = this.NewControlService.GetControlInfoForBody(ControlIdentifier.Title, this.WRequest.RefBody);
                controlInfoForBody.Enabled = controlInfoForBody.Enabled && this.ViewIsEnabled;
                return controlInfoForBody;
            }
        }
        
        /// <summary>
        /// Creates the command once and caches it; the local copy of this is only an alias. The
        /// command getters below follow the same pattern.
        /// </summary>
        public IMvxCommand<string> ChooseTitleCommand
        {
            get
            {
                WorkRequestInfoViewModel workRequestInfoViewModel = this;
                IMvxCommand<string> chooseTitleCommand = workRequestInfoViewModel.chooseTitleCommand;
                if (chooseTitleCommand == null)
                {
                    chooseTitleCommand = new MvxCommand<string>(this.ExecuteChooseTitle);
                }
                workRequestInfoViewModel.chooseTitleCommand = chooseTitleCommand;
                return this.chooseTitleCommand;
            }
        }
        
        /// <summary>
        /// MvxAsyncCommand gets no can-execute predicate and disallows concurrent runs, so it
        /// reports it cannot execute while a run is still in progress.
        /// </summary>
        public IMvxAsyncCommand ClearAssetCommand
        {
            get
            {
                WorkRequestInfoViewModel workRequestInfoViewModel = this;
                IMvxAsyncCommand asyncCommand = workRequestInfoViewModel.clearAssetCommand;
                if (asyncCommand == null)
                {
                    asyncCommand = new MvxAsyncCommand(this.ClearAsset, null, false);
                }
                workRequestInfoViewModel.clearAssetCommand = asyncCommand;
                return this.clearAssetCommand;
            }
        }
        
        public IMvxAsyncCommand ClearComponentCommand
        {
            get
            {
                WorkRequestInfoViewModel workRequestInfoViewModel = this;
                IMvxAsyncCommand asyncCommand = workRequestInfoViewModel.clearComponentCommand;
                if (asyncCommand == null)
                {
                    asyncCommand = new MvxAsyncCommand(this.ClearComponent, null, false);
                }
                workRequestInfoViewModel.clearComponentCommand = asyncCommand;
                return this.clearComponentCommand;
            }
        }
        
        public IMvxAsyncCommand ClearCostCenterCommand
        {
            get
            {
                WorkRequestInfoViewModel workRequestInfoViewModel = this;
                IMvxAsyncCommand asyncCommand = workRequestInfoViewModel.clearCostCenterCommand;
                if (asyncCommand == null)
                {
                    asyncCommand = new MvxAsyncCommand(this.ClearCostCenter, null, false);
                }
                workRequestInfoViewModel.clearCostCenterCommand = asyncCommand;
                return this.clearCostCenterCommand;
            }
        }
        
        /// <summary>
        /// The only synchronous clear command; it resets the incident date and time together.
        /// </summary>
        public IMvxCommand ClearIncidentStartTimeCommand
        {
            get
            {
                this.clearIncidentStartTimeCommand = (this.clearIncidentStartTimeCommand ?? new MvxCommand(this.ClearIncidentStartTime));
                return this.clearIncidentStartTimeCommand;
            }
        }
        
        public IMvxAsyncCommand EditDateCommand
        {
            get
            {
                this.editDateCommand = (this.editDateCommand ?? new MvxAsyncCommand(() => this.ExecuteEditDate(), null, false));
                return this.editDateCommand;
            }
        }
        
        /// <summary>
        /// Opens the asset search, seeded with the current asset code.
        /// </summary>
        public IMvxAsyncCommand SelectAssetCommand
        {
            get
            {
                WorkRequestInfoViewModel workRequestInfoViewModel = this;
                IMvxAsyncCommand asyncCommand = workRequestInfoViewModel.searchAssetCommand;
                if (asyncCommand == null)
                {
                    asyncCommand = new MvxAsyncCommand(this.ChooseAsset, null, false);
                }
                workRequestInfoViewModel.searchAssetCommand = asyncCommand;
                return this.searchAssetCommand;
            }
        }

        public IMvxAsyncCommand SelectComponentCommand
        {
            get
            {
                WorkRequestInfoViewModel workRequestInfoViewModel = this;
                IMvxAsyncCommand asyncCommand = workRequestInfoViewModel.searchComponentCommand;
                if (asyncCommand == null)
                {
                    asyncCommand = new MvxAsyncCommand(this.ChooseComponent, null, false);
                }
                workRequestInfoViewModel.searchComponentCommand = asyncCommand;
                return this.searchComponentCommand;
            }
        }

        public IMvxAsyncCommand SelectCostCenterCommand
        {
            get
            {
                WorkRequestInfoViewModel workRequestInfoViewModel = this;
                IMvxAsyncCommand asyncCommand = workRequestInfoViewModel.searchCostCenterCommand;
                if (asyncCommand == null)
                {
                    asyncCommand = new MvxAsyncCommand(this.ChooseCostCenter, null, false);
                }
                workRequestInfoViewModel.searchCostCenterCommand = asyncCommand;
                return this.searchCostCenterCommand;
            }
        }
        
        /// <summary>
        /// The getter and setter assume WRequest is set. Setting also re-raises the formatted
        /// DueStartDateString.
        /// </summary>
        private DateTimeOffset DueStartDate
        {
            get
            {
                return this.WRequest.DueStartDate;
            }
            set
            {
                this.WRequest.DueStartDate = value;
                this.RaisePropertyChanged(() => this.DueStartDate);
                this.RaisePropertyChanged(() => this.DueStartDateString);
            }
        }
        
        /// <summary>
        /// The full list of known titles that the suggestion search filters.
        /// </summary>
        private IList<WorkRequestTitle> Titles
        {
            get
            {
                return this.workRequestTitleService.WorkRequestTitles;
            }
        }

        public IMvxAsyncCommand SetIncidentStartDateCommand
        {
            get
            {
                WorkRequestInfoViewModel workRequestInfoViewModel = this;
                IMvxAsyncCommand asyncCommand = workRequestInfoViewModel.setIncidentStartDateCommand;
                if (asyncCommand == null)
                {
                    asyncCommand = new MvxAsyncCommand(this.SetIncidentStartDate, null, false);
                }
                workRequestInfoViewModel.setIncidentStartDateCommand = asyncCommand;
                return this.setIncidentStartDateCommand;
            }
        }

        public IMvxAsyncCommand SetIncidentStartTimeCommand
        {
            get
            {
                WorkRequestInfoViewModel workRequestInfoViewModel = this;
                IMvxAsyncCommand asyncCommand = workRequestInfoViewModel.setIncidentStartTimeCommand;
                if (asyncCommand == null)
                {
                    asyncCommand = new MvxAsyncCommand(this.SetIncidentStartTime, null, false);
                }
                workRequestInfoViewModel.setIncidentStartTimeCommand = asyncCommand;
                return this.setIncidentStartTimeCommand;
            }
        }
        
        /// <summary>
        /// Handles a search-screen result. It first stores the pick, or keeps a fake result as a
        /// bare code with no id, then reconciles the other fields by entity type. For example,
        /// picking an asset whose ParentId is "C1" links cost center "C1" when it loads and then
        /// refreshes the component list against the new asset.
        /// </summary>
        public async Task RefreshCostCenterComponent(ItemSearchViewModelResult<BackOfficeAsset> asset, string ParentId, EntityType entityType)
        {
            // A fake result is free text typed in the search screen, with no matching back-office
            // item. It is kept as a bare code with no id in the searched field. The switch below
            // still runs for the requested entity type.
            if (!asset.IsFake)
                AffectBackOfficeAsset(asset.Item, entityType);
            else if (entityType == EntityType.CostCenter)
            {
                this.costCenter = null;
                WRequest.CostCenterId = string.Empty;
                // For a fake result the typed code is carried in Item.Code; a missing item stores
                // an empty code.
                WRequest.RefCostCenter = asset?.Item?.Code ?? string.Empty;
                RaiseCostCenterChange();
            }
            else if (entityType == EntityType.Component)
            {
                this.component = null;
                WRequest.ComponentId = string.Empty;
                WRequest.RefComponent = asset?.Item?.Code ?? string.Empty;
                RaiseComponentChange();
            }
            else
            {
                this.asset = null;
                WRequest.AssetId = string.Empty;
                WRequest.AssetCode = asset?.Item?.Code ?? string.Empty;
                RaiseAssetChange();
            }
            // Reconciliation runs for real and fake results alike.
            switch(entityType)
            {
                // A new cost center drops an asset and component whose parent differs from it.
                case EntityType.CostCenter:
                    await RefreshCostCenter();
                    break;
                // For an asset, ParentId is loaded through GetAssetLight. A failed load leaves the
                // current cost center untouched.
                case EntityType.Asset:
                    // Affecter le costCenter à partir du parent de l'asset
                    await AffectBackOfficeAsset(ParentId, EntityType.CostCenter);
                    // Rafraichir le composant
                    await RefreshComponentFromAsset();
                    break;
                // For a component picked while no asset code is set, the asset and then the cost
                // center are derived from it; this step needs asset.Item to be set.
                case EntityType.Component:
                    // Rafraichir asset nd code composant est scanné sans asset
                    await RefreshAssetFromComponent(asset.Item);
                    break;
            }
        }

        /// <summary>
        /// Loads the item by the given key and links it only when found, so a missing parent never
        /// clears the current value.
        /// </summary>
        private async Task AffectBackOfficeAsset(string code, EntityType entityType)
        {
            BackOfficeAsset BackOfficeAsset = await assetsService.GetAssetLight(code);
            if (BackOfficeAsset != null)
                AffectBackOfficeAsset(BackOfficeAsset, entityType);
        }

        /// <summary>
        /// A null item is ignored for cost center and component, but for Asset it clears the asset
        /// link, id, code and parent id. Each case keeps the loaded object, the request's id and
        /// the request's code in step, then raises that field's notifications.
        /// </summary>
        private void AffectBackOfficeAsset(BackOfficeAsset BackOfficeAsset, EntityType entityType)
        {
            if (BackOfficeAsset == null && entityType != EntityType.Asset)
                return;
            switch (entityType)
            {
                case EntityType.CostCenter:
                    this.costCenter = BackOfficeAsset;
                    this.WRequest.CostCenterId = BackOfficeAsset?.Id ?? string.Empty;
                    WRequest.RefCostCenter = BackOfficeAsset?.Code ?? string.Empty;
                    RaiseCostCenterChange();
                    break;
                case EntityType.Asset:
                    asset = BackOfficeAsset;
                    this.WRequest.AssetId = BackOfficeAsset?.Id ?? string.Empty;
                    this.WRequest.AssetCode = BackOfficeAsset?.Code ?? string.Empty;
                    this.assetParentId = BackOfficeAsset?.ParentId ?? string.Empty;
                    RaiseAssetChange();
                    break;
                case EntityType.Component:
                    this.component = BackOfficeAsset;
                    WRequest.ComponentId = BackOfficeAsset?.Id ?? string.Empty;
                    WRequest.RefComponent = BackOfficeAsset?.Code ?? string.Empty;
                    RaiseComponentChange();
                    break;
                default:
                    AssetName = BackOfficeAsset?.Id ?? string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Passes the linked cost center id as RefParent and the linked component code as
        /// RefComponent; each is null when nothing is linked.
        /// </summary>
        private async Task ChooseAsset()
        {
            await this.ChooseAssetWithList(this.AssetName, EntityType.Asset, this.costCenter?.Id, this.component?.Code);
        }

        /// <summary>
        /// Navigates to the search screen and awaits its result; a null result leaves everything
        /// unchanged. IsComponentWithOutAsset is set for a component search while no asset code is
        /// present. The result's own ParentId is passed on and, for an asset pick, becomes the
        /// cost-center key. Only TaskCanceledException is caught here.
        /// </summary>
        private async Task ChooseAssetWithList(string searchText, EntityType entityType, string ParentId = null, string refComponent = null)
        {
            try
            {
                var ret = await this.navigationservice.Navigate<AssetSearchViewModel, AssetSearchViewModelParameters, ItemSearchViewModelResult<BackOfficeAsset>>(new AssetSearchViewModelParameters
                {
                    SearchText = searchText,
                    RefBody = this.WRequest.RefBody,
                    IsVerifyItemExist = this.isVerifyItemExist,
                    EntityType = entityType,
                    RefParent = ParentId,
                    IsComponentWithOutAsset = string.IsNullOrEmpty(AssetName) && entityType == EntityType.Component,
                    RefComponent = refComponent
                }, null, default(System.Threading.CancellationToken));
                if (ret != null)
                {
                    await RefreshCostCenterComponent(ret, ret?.Item?.ParentId ?? string.Empty, entityType);
                }
            }
            catch (TaskCanceledException tce)
            {
                this.MvxLog.Trace(tce.Message);
            }
        }
        
        /// <summary>
        /// Restricts the component search by the linked asset's id, which is null when no asset is
        /// linked.
        /// </summary>
        private async Task ChooseComponent()
        {
            await this.ChooseAssetWithList(this.ComponentName, EntityType.Component, this.asset?.Id);
        }
        
        /// <summary>
        /// The cost-center search is sent with no parent and no component.
        /// </summary>
        private async Task ChooseCostCenter()
        {
            await this.ChooseAssetWithList(this.CostCenterName, EntityType.CostCenter);
        }
        
        /// <summary>
        /// Clears all asset state, then refreshes the component list against no asset.
        /// </summary>
        private async Task ClearAsset()
        {
            this.asset = null;
            this.WRequest.AssetId = string.Empty;
            this.WRequest.AssetCode = string.Empty;
            this.assetParentId = string.Empty;
            this.RaiseAssetChange();
            await this.RefreshComponentFromAsset();
        }
        
        /// <summary>
        /// Returns an already completed task. Only the component is cleared; no other field is
        /// reconciled.
        /// </summary>
        private async Task ClearComponent()
        {
            this.component = null;
            this.WRequest.ComponentId = string.Empty;
            this.WRequest.RefComponent = string.Empty;
            this.RaiseComponentChange();
        }
        
        /// <summary>
        /// After clearing, RefreshCostCenter compares the asset's parent id with null. An asset
        /// with ParentId "P" therefore no longer matches, and both the asset and the component are
        /// cleared too.
        /// </summary>
        private async Task ClearCostCenter()
        {
            this.costCenter = null;
            this.WRequest.CostCenterId = string.Empty;
            this.WRequest.RefCostCenter = string.Empty;
            this.RaiseCostCenterChange();
            await this.RefreshCostCenter();
        }

        /// <summary>
        /// Writing MinValue marks the incident date as unset, so both labels fall back to the
        /// current date and time.
        /// </summary>
        private void ClearIncidentStartTime()
        {
            if (this.WRequest != null)
            {
                this.WRequest.IncidentStartDate = DateTimeOffset.MinValue;

                this.RaisePropertyChanged(() => this.IncidentStartDateName);
                this.RaisePropertyChanged(() => this.IncidentStartTimeName);
            }
        }

        /// <summary>
        /// Sets Title first and then PartialTitleIos. The change to PartialTitleIos starts a search
        /// that hides the list when the title matches exactly one known title.
        /// </summary>
        private void ExecuteChooseTitle(string t)
        {
            this.Title = t;
            this.PartialTitleIos = t;
        }
        
        /// <summary>
        /// The dialog opens on the current due date in UTC.
        /// </summary>
        private async Task ExecuteEditDate()
        {
            this.OnDateEdited(await this.messDial.AskDateAsync(this.WRequest.DueStartDate.UtcDateTime, this.transService.GetLabel(Label.Date), this.transService.GetLabel(Label.TitleDate)));
        }

        /// <summary>
        /// A DateTime.MinValue result from the dialog is treated as no choice. The cast to
        /// DateTimeOffset takes its offset from the DateTime's Kind: zero for UTC, the local offset
        /// otherwise.
        /// </summary>
        private void OnDateEdited(DateTime utcDateTime)
        {
            if (!utcDateTime.Equals(DateTime.MinValue))
                this.DueStartDate = (DateTimeOffset)utcDateTime;
        }

        /// <summary>
        /// MinValue is ignored. The chosen value is converted through FromUtcAndLocalTimezone, and
        /// both labels are refreshed because one value holds both the date and the time.
        /// </summary>
        private void OnIncidentStartDateEdited(DateTime utcDateTime)
        {
            if (this.WRequest != null && !utcDateTime.Equals(DateTime.MinValue))
            {
                DateTimeOffset d = this.cultureAndGlobalizationService.FromUtcAndLocalTimezone(utcDateTime);
                this.WRequest.IncidentStartDate = d;

                this.RaisePropertyChanged(() => this.IncidentStartDateName);
                this.RaisePropertyChanged(() => this.IncidentStartTimeName);
            }
        }

        /// <summary>
        /// The time picker writes the whole IncidentStartDate, exactly as the date path does.
        /// </summary>
        private void OnIncidentStartTimeEdited(DateTime utcDateTime)
        {
            if (this.WRequest != null && !utcDateTime.Equals(DateTime.MinValue))
            {
                DateTimeOffset d = this.cultureAndGlobalizationService.FromUtcAndLocalTimezone(utcDateTime);
                this.WRequest.IncidentStartDate = d;

                this.RaisePropertyChanged(() => this.IncidentStartDateName);
                this.RaisePropertyChanged(() => this.IncidentStartTimeName);
            }
        }
        
        /// <summary>
        /// Re-raises every binding that depends on the asset, including the overall Required flag,
        /// then tells the parent to update.
        /// </summary>
        private void RaiseAssetChange()
        {
            this.RaisePropertyChanged(() => this.AssetCodeRequired);
            this.RaisePropertyChanged(() => this.AssetCodeRight);
            this.RaisePropertyChanged(() => this.AssetFullText);
            this.RaisePropertyChanged(() => this.AssetName);
            this.RaisePropertyChanged(() => this.AssetReadOnly);
            this.RaisePropertyChanged(() => this.AssetSelected);
            this.RaisePropertyChanged(() => this.Required);
            this.ParentNeedUpdate();
        }
        
        /// <summary>
        /// Same pattern as RaiseAssetChange, for the location field.
        /// </summary>
        private void RaiseLocalisationChange()
        {
            this.RaisePropertyChanged(() => this.LocalisationRequired);
            this.RaisePropertyChanged(() => this.LocalisationRight);
            this.RaisePropertyChanged(() => this.Localisation);
            this.RaisePropertyChanged(() => this.Required);
            this.ParentNeedUpdate();
        }

        /// <summary>
        /// An empty code drops the linked component before notifying, so ComponentSelected turns
        /// false and the full text falls back to the code.
        /// </summary>
        private void RaiseComponentChange()
        {
            if(string.IsNullOrEmpty(this.ComponentName))
                this.component = null;
            this.RaisePropertyChanged(() => this.ComponentCodeRequired);
            this.RaisePropertyChanged(() => this.ComponentCodeRight);
            this.RaisePropertyChanged(() => this.ComponentFullText);
            this.RaisePropertyChanged(() => this.ComponentName);
            this.RaisePropertyChanged(() => this.ComponentReadOnly);
            this.RaisePropertyChanged(() => this.ComponentSelected);
            this.RaisePropertyChanged(() => this.Required);
            this.ParentNeedUpdate();
        }
        
        /// <summary>
        /// Same pattern for the cost center; unlike RaiseComponentChange, an empty code does not
        /// unlink the cost center.
        /// </summary>
        private void RaiseCostCenterChange()
        {
            this.RaisePropertyChanged(() => this.CostCenterCodeRequired);
            this.RaisePropertyChanged(() => this.CostCenterCodeRight);
            this.RaisePropertyChanged(() => this.CostCenterFullText);
            this.RaisePropertyChanged(() => this.CostCenterName);
            this.RaisePropertyChanged(() => this.CostCenterReadOnly);
            this.RaisePropertyChanged(() => this.CostCenterSelected);
            this.RaisePropertyChanged(() => this.Required);
            this.ParentNeedUpdate();
        }
        
        /// <summary>
        /// Runs only when no asset code is set and the component carries RefIdentifie; the asset is
        /// then looked up by that code within the request's body. A null lookup goes through the
        /// Asset case, which clears the asset fields. When an asset was found, its parent becomes
        /// the cost center and RefreshCostCenter checks that they match.
        /// </summary>
        private async Task RefreshAssetFromComponent(BackOfficeAsset component)
        {
            // Si le composant a un identifiant. Cela signifi qu'il fait partie d'un
            if (string.IsNullOrEmpty(AssetName))
                if (!string.IsNullOrEmpty(component.RefIdentifie))
                {
                    var res = await assetsService.GetAssetLightByCode(component.RefIdentifie, this.WRequest.RefBody, EntityType.Asset);
                    AffectBackOfficeAsset(res, EntityType.Asset);
                    if (!string.IsNullOrEmpty(AssetName))
                    {
                        if (res != null)
                        {
                            await AffectBackOfficeAsset(res.ParentId, EntityType.CostCenter);
                            await RefreshCostCenter();
                        }
                    }
                }
        }

        /// <summary>
        /// Gated on displayCostCenter, not on displayComponent. It asks the service to load
        /// components for the current asset (null after a clear) and body, then replaces
        /// ComponentName with what GetComponentInComponents returns for the current name. The
        /// explicit RaiseComponentChange repeats the one already raised by the setter.
        /// </summary>
        private async Task RefreshComponentFromAsset()
        {
            if (displayCostCenter)
            {
                // On charge les composants accessibles depuis l'asset
                await this.assetsService.GetRefComponentsFromAsset(this.asset?.Id, this.WRequest.RefBody);
                this.ComponentName = await this.assetsService.GetComponentInComponents(this.ComponentName);
                this.RaiseComponentChange();
            }
        }
        
        /// <summary>
        /// Clears the asset and component when the asset's parent id differs from the linked cost
        /// center's id; null on both sides counts as equal. For example, cost center "C1" with an
        /// asset whose parent is "C2" clears both, and ClearAsset also refreshes the component.
        /// Does nothing while displayCostCenter is false.
        /// </summary>
        private async Task RefreshCostCenter()
        {
            if (displayCostCenter)
            {
                if (this.asset?.ParentId != this.costCenter?.Id)
                {
                    await this.ClearAsset();
                    await this.ClearComponent();
                }
            }
        }
        
        /// <summary>
        /// The date dialog opens on the existing incident date, or on the current UTC time when the
        /// date is unset.
        /// </summary>
        private async Task SetIncidentStartDate()
        {
            if (this.WRequest != null && !this.WRequest.IncidentStartDate.Equals(DateTimeOffset.MinValue))
            {
                this.OnIncidentStartDateEdited(await this.messDial.AskDateAsync(this.WRequest.IncidentStartDate.UtcDateTime, this.transService.GetLabel(Label.Date), this.transService.GetLabel(Label.TitleDate)));
            }
            else
            {
                this.OnIncidentStartDateEdited(await this.messDial.AskDateAsync(DateTime.UtcNow, this.transService.GetLabel(Label.Date), this.transService.GetLabel(Label.TitleDate)));
            }
        }

        /// <summary>
        /// The time dialog opens on the existing incident date or the current UTC time, with the
        /// same date labels; its result replaces the whole IncidentStartDate.
        /// </summary>
        private async Task SetIncidentStartTime()
        {
            if (this.WRequest != null && !this.WRequest.IncidentStartDate.Equals(DateTimeOffset.MinValue))
            {
                this.OnIncidentStartTimeEdited(await this.messDial.AskTimeAsync(this.WRequest.IncidentStartDate.UtcDateTime, this.transService.GetLabel(Label.Date), this.transService.GetLabel(Label.TitleDate)));
            }
            else
            {
                this.OnIncidentStartTimeEdited(await this.messDial.AskTimeAsync(DateTime.UtcNow, this.transService.GetLabel(Label.Date), this.transService.GetLabel(Label.TitleDate)));
            }
        }
    }
}
