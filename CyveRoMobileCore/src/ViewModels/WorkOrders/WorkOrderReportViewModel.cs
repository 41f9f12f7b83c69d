/*
 * Backs the work report screen of a work order. It binds spent hours and minutes, begin date and
 * time, report text, state, component, closure and sync flags to the current report in WReport,
 * and most edits end with SetSyncWanted. The constructor subscribes to the spent-time service's
 * start and stop events, and ParentViewDestroy unsubscribes them. Those events refresh the
 * timer-dependent enabled and visible flags. A component is picked by navigating to the asset
 * search, whose result comes back through RefreshCostCenterComponent, and InitializeChild must run
 * first so that an already-linked component is loaded for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using TimeSpan = System.TimeSpan;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Common.WorkOrders;
using CyveRo.Mobile.Core.ViewModels.Assets;
using CyveRo.Mobile.Core.Helpers;


namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderReportViewModel : WorkOrderChildViewModel, IWorkOrderBaseReportViewModel
    {
        #region private fields

        private readonly ITranslationsService transService;
        private readonly IWorkOrderService workOrderService;
        private readonly IWorkOrderSpentTimeService spentTimeService;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly IAssetsService assetsService;
        private readonly IMvxNavigationService navigationservice;
        private readonly IMessageDialog messageDialog;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private BackOfficeAsset component;
        /// <summary>
        /// Upper bound for the spent time: NumericHelper.MaxTimeSpanInteger hours with zero minutes
        /// and seconds. The Hours and Minutes setters clamp to it.
        /// </summary>
        private readonly TimeSpan maxTimeSpan = new TimeSpan(NumericHelper.MaxTimeSpanInteger, 00, 00);
        /// <summary>
        /// Read once from the asset parameters in the constructor and passed unchanged to every
        /// asset search.
        /// </summary>
        private bool isVerifyItemExist = false;
        /// <summary>
        /// Authorized states are fetched lazily on first access to State or States and cached for
        /// the life of this view model. States sorts this same list in place.
        /// </summary>
        private List<WorkState> states = null;

        private MvxCommand addHourCommand;
        private MvxCommand checkClosureCommand;
        private MvxCommand checkCommand;
        private IMvxAsyncCommand clearComponentCommand;
        private MvxCommand clearTimeCommand;
        private MvxCommand removeHourCommand;
        private IMvxAsyncCommand searchComponentCommand;
        private MvxAsyncCommand setDateCommand;
        private MvxAsyncCommand setTimeCommand;

        #endregion private fields

        #region cTors

        /// <summary>
        /// The two event subscriptions keep this instance referenced by the spent-time service
        /// until ParentViewDestroy removes them. The work parameters are read at construction, so
        /// later parameter changes do not affect these four flags.
        /// </summary>
        public WorkOrderReportViewModel(ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument, ITranslationsService transService, IWorkOrderService workOrderService, IWorkOrderSpentTimeService spentTimeService, IMvxLogProvider mvxLogProvider, IBackOfficeParametersService backOfficeParametersService, IAssetsService assetsService, IMvxNavigationService navigationservice, IMessageDialog messageDialog, ICultureAndGlobalizationService cultureAndGlobalizationService, Interfaces.INewControlService newControlService) : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.transService = transService;
            this.workOrderService = workOrderService;
            this.spentTimeService = spentTimeService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.navigationservice = navigationservice;
            this.assetsService = assetsService;
            this.messageDialog = messageDialog;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.spentTimeService.PlayStarted += OnSpentTimeServicePlayStarted;
            this.spentTimeService.PlayStopped += OnSpentTimeServicePlayStopped;
            DisplayComponent = this.backOfficeParametersService.GetWorksParameters().DisplayComponent;
            AssetReadOnly = this.backOfficeParametersService.GetWorksParameters().AssetReadOnly;
            ComponentReadOnly = this.backOfficeParametersService.GetWorksParameters().ComponentReadOnly;
            CostCenterReadOnly = this.backOfficeParametersService.GetWorksParameters().CostCenterReadOnly;
            this.isVerifyItemExist = this.backOfficeParametersService.GetAssetParameters().IsVerifyItemExist;
        }


        #endregion cTors

        #region Overrides of WorkOrderChildViewModel

        /// <summary>
        /// Loads the linked component only when the report has a ComponentId. Otherwise component
        /// stays null, and ComponentFullText shows the free-text RefComponent instead.
        /// </summary>
        public override async Task InitializeChild()
        {
            if (!string.IsNullOrEmpty(WReport?.ComponentId))
                component = await this.assetsService.GetAssetLight(WReport.ComponentId);
        }

        public override void ParentViewDestroy(bool viewFinishing)
        {
            base.ParentViewDestroy(viewFinishing);
            this.spentTimeService.PlayStarted -= OnSpentTimeServicePlayStarted;
            this.spentTimeService.PlayStopped -= OnSpentTimeServicePlayStopped;
        }

        #endregion Overrides of WorkOrderChildViewModel

        #region public properties

        #region public binded properties

        public bool AssetReadOnly { get; set; }

        /// <summary>
        /// With a loaded component, shows its code and designation formatted by the culture
        /// service; otherwise shows RefComponent, or empty when both are missing.
        /// </summary>
        public string ComponentFullText
        {
            get
            {
                return component != null ? cultureAndGlobalizationService.GetFullTextWhenObjectSelected(component.Code, component.Designation) : WReport?.RefComponent ?? string.Empty;
            }

            // Typed text is accepted only as a free-text component when no asset is selected.
            // While a component is selected, the assigned value is dropped.
            set
            {
                if (component == null)
                {
                    ComponentName = value;
                }
            }
        }
        public string ComponentName
        {
            get
            {
                return WReport.RefComponent;
            }

            // Clearing ComponentId detaches the report from any asset, so the typed text becomes a
            // free-text reference. The component field itself is left as it is.
            set
            {
                WReport.ComponentId = string.Empty;
                WReport.RefComponent = value;
                RaiseComponentChange();
            }
        }

        public bool ComponentReadOnly { get; set; }

        public bool CostCenterReadOnly { get; set; }

        /// <summary>
        /// Whole hours of the spent time, truncated: a span of 2:45:00 gives 2.
        /// </summary>
        public int Hours
        {
            get
            {
                return (int)WReport.SpentTimeSpan.TotalHours;
            }

            set
            {
                // Negative values are ignored. The new span keeps the current minutes and seconds:
                // 1:30:00 set to 3 becomes 3:30:00. If that exceeds maxTimeSpan, the span becomes
                // exactly the maximum and the minutes are dropped.
                if (value >= 0)
                {
                    TimeSpan spentTimeSpan = WReport.SpentTimeSpan;
                    TimeSpan tmpTimeSpan = new TimeSpan(value, spentTimeSpan.Minutes, spentTimeSpan.Seconds);
                    if (tmpTimeSpan.TotalMilliseconds > maxTimeSpan.TotalMilliseconds)
                    {
                        tmpTimeSpan = maxTimeSpan;
                    }
                    WReport.SpentTimeSpan = tmpTimeSpan;
                    // The spent-time service may derive the begin date from the new duration. The
                    // begin labels are refreshed only when the user has not forced a begin date,
                    // since a forced date is not recomputed.
                    spentTimeService.UpdateCurrentWorkOrderBeginDate(WReport);
                    if (!this.WReport.IsForceBeginDate)
                    {
                        RaisePropertyChanged(() => BeginDateLabel);
                        RaisePropertyChanged(() => BeginTimeLabel);
                    }
                    RaisePropertyChanged(() => Hours);
                    spentTimeService.ThrowSpentTimeChanged(WReport.Id);
                    SetSyncWanted();
                }
            }
        }
        /// <summary>
        /// Minutes part of the spent time, in the range 0 to 59.
        /// </summary>
        public int Minutes
        {
            get
            {
                return WReport.SpentTimeSpan.Minutes;
            }

            set
            {
                if (value >= 0)
                {
                    TimeSpan spentTimeSpan = WReport.SpentTimeSpan;
                    // TimeSpan normalizes minutes of 60 or more into hours, so 2:00:00 set to 75
                    // minutes becomes 3:15:00. This is why Hours is raised as well below.
                    TimeSpan tmpTimeSpan = new TimeSpan((int)spentTimeSpan.TotalHours, value, spentTimeSpan.Seconds);
                    if (tmpTimeSpan.TotalMilliseconds > maxTimeSpan.TotalMilliseconds)
                    {
                        tmpTimeSpan = maxTimeSpan;
                    }
                    WReport.SpentTimeSpan = tmpTimeSpan;
                    spentTimeService.UpdateCurrentWorkOrderBeginDate(WReport);
                    if (!this.WReport.IsForceBeginDate)
                    {
                        RaisePropertyChanged(() => BeginDateLabel);
                        RaisePropertyChanged(() => BeginTimeLabel);
                    }
                    RaisePropertyChanged(() => Minutes);
                    RaisePropertyChanged(() => Hours);
                    spentTimeService.ThrowSpentTimeChanged(WReport.Id);
                    SetSyncWanted();
                }
            }
        }

        public string Report
        {
            get
            {
                return WReport.Report;
            }
            set
            {
                // ReportRequired depends on the text being empty, so it is raised together with
                // Report.
                WReport.Report = value;
                RaisePropertyChanged(() => Report);
                RaisePropertyChanged(() => ReportRequired);
                SetSyncWanted();
            }
        }

        /// <summary>
        /// A report that does not count as created is never required. Once created, it is required
        /// while the report text or the component is still missing and the control service marks
        /// that field as required.
        /// </summary>
        public override bool Required => this.IsReportCreated ? this.ReportRequired || this.ComponentCodeRequired : false;

        /// <summary>
        /// Asks the spent-time service whether a timer is currently running for this report.
        /// </summary>
        public bool SpentTimeStarted => spentTimeService.IsStarted(WReport);

        public WorkState State
        {
            get
            {
                states = states ?? workOrderService.GetAuthorizedStates(WOrder);
                // Returns null when the report's RefState is not among the authorized states.
                return states.FirstOrDefault(x => x.Id == WReport.RefState);
            }

            set
            {
                states = states ?? workOrderService.GetAuthorizedStates(WOrder);
                // value.Id is read directly, so assigning null throws. Both states are looked up
                // in the cached authorized list.
                WorkState newState = states.FirstOrDefault(x => x.Id == value.Id);
                WorkState oldState = states.FirstOrDefault(x => x.Id == WReport.RefState);
                // The permission check runs on the thread pool, so the setter returns before
                // RefState changes. State is raised whether or not the change is allowed, which
                // lets a refused choice snap back to the stored state in the UI.
                Task.Run(async () =>
                {
                    var result = await workOrderService.CanChangeWorkOrderToState(WReport, oldState, newState);
                    if (result)
                    {
                        WReport.RefState = value.Id;
                        SetSyncWanted();
                    }
                    await RaisePropertyChanged(() => State);
                });

            }
        }

        public List<WorkState> States
        {
            get
            {
                states = states ?? workOrderService.GetAuthorizedStates(WOrder);
                Comparison <WorkState> ordering = (s1, s2) => string.Compare(s1.Value, s2.Value, StringComparison.CurrentCulture);
                // Sorts the cached list in place by display value with the current culture on
                // every read, so State reads see the same list object.
                states.Sort(ordering);
                return states;
            }
        }

        public bool SyncWanted
        {
            get { return WReport.SyncWanted; }
            set
            {
                // The requested value is kept in OldSyncWanted. The effective flag comes from
                // ValidateSyncWantedValue together with the parent's Required, so the displayed
                // checkbox can differ from what the user tapped.
                WReport.OldSyncWanted = value;
                WReport.SyncWanted = ValidateSyncWantedValue(Helpers.WOSyncWantedSituation.OnSetValue, ParentViewModel.Required, WReport.OldSyncWanted);
                this.RaisePropertyChanged(() => SyncWanted);
            }
        }

        public bool WOClosure
        {
            get
            {
                return WReport.WOClosure;
            }
            // Sets only the closure flag and raises its change; unlike the other setters, it does
            // not call SetSyncWanted.
            set
            {
                WReport.WOClosure = value;
                RaisePropertyChanged(() => WOClosure);
            }
        }

        #endregion public binded properties

        #region public label properties

        /// <summary>
        /// DateTimeOffset.MinValue marks a report without a begin date. In that case, or when
        /// WReport is null, the label shows the current date instead.
        /// </summary>
        public string BeginDateLabel => WReport !=null && (WReport.BeginDate != null && WReport.BeginDate.Equals(DateTimeOffset.MinValue)) == false ? cultureAndGlobalizationService.DisplayDate(WReport.BeginDate) : cultureAndGlobalizationService.DisplayDate(DateTimeOffset.UtcNow);

        public string BeginLabel => transService.GetLabel(Label.Begin).ToUpper();
        /// <summary>
        /// Same rule as BeginDateLabel, but the time is left empty when there is no begin date.
        /// </summary>
        public string BeginTimeLabel => WReport !=null && (WReport.BeginDate != null && WReport.BeginDate.Equals(DateTimeOffset.MinValue)) == false ? cultureAndGlobalizationService.DisplayTime(WReport.BeginDate) : string.Empty;
        public string ClosureLabel => transService.GetLabel(Label.Closure).ToUpper();
        public string ComponentCodeLabel => transService.GetLabel(Label.Component);

        public string ReportLabel => transService.GetLabel(Label.Report).ToUpper();

        public string SpentTimeLabel => transService.GetLabel(Label.SpentTime).ToUpper();
        /// <summary>
        /// When the states list is hidden, the label also shows the reference label and the work
        /// order's RefState as plain text, because no picker is displayed.
        /// </summary>
        public string StateLabel => backOfficeParametersService.GetWorksParameters().DisplayStatesList ? transService.GetLabel(Label.State).ToUpper() : transService.GetLabel(Label.State).ToUpper() + " " + transService.GetLabel(Label.Reference) + ": " + WOrder.RefState;

        public string SyncLabel => transService.GetLabel(Label.Synchronize).ToUpper();

        public string SyncWOLabel => transService.GetLabel(Label.SynchronizeWO);
        public override string ViewTitle => transService.GetLabel(Label.WorkReport).ToUpper();

        #endregion public label properties

        #region public enabled properties

        /// <summary>
        /// Each flag is true only while its field is empty and the control service marks the
        /// matching control as required.
        /// </summary>
        public bool ComponentCodeRequired => string.IsNullOrEmpty(ComponentName) && NewControlService.IsRequired(ControlIdentifier.DfComponent);
        public bool ReportRequired => string.IsNullOrEmpty(Report) && NewControlService.IsRequired(ControlIdentifier.DfReport);

        /// <summary>
        /// Closing and syncing are blocked while a timer runs for this report or while the parent
        /// still has unmet required fields.
        /// </summary>
        public bool ClosureEnabled => this.ViewIsEnabled && !SpentTimeStarted && !ParentViewModel.Required;
        /// <summary>
        /// Enabled requires both the view being enabled and the control setting for the work
        /// order's RefBody.
        /// </summary>
        public bool ComponentCodeEnabled => this.ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.DfComponent, WOrder.RefBody).Enabled;
        public bool ReportEnabled => this.ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.DfReport, WOrder.RefBody).Enabled;

        public bool SpentTimeEnabled
        {
            get
            {
                ControlInfo spentTimeControl = NewControlService.GetControlInfoForBody(ControlIdentifier.DfSpentTime, WOrder.RefBody);
                return this.ViewIsEnabled && spentTimeControl.Enabled;
            }
        }
        /// <summary>
        /// Equivalent to ViewIsEnabled combined with no running timer.
        /// </summary>
        public bool StartButtonsEnabled
        {
            get
            {
                if (!this.ViewIsEnabled)
                {
                    return false;
                }

                return !SpentTimeStarted;
            }

        }
        public bool StartEnabled => this.ViewIsEnabled;
        public bool StateEnabled => this.ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.DfState, WOrder.RefBody).Enabled;
        public bool SyncEnabled => this.ViewIsEnabled && !SpentTimeStarted && !ParentViewModel.Required;

        #endregion public enabled properties

        #region public visibility properties

        /// <summary>
        /// Requires both the control setting for the body and ComponentVisible.
        /// </summary>
        public bool ComponentCodeVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.DfComponent, WOrder.RefBody).Visible && ComponentVisible;

        public bool ReportVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.DfReportText, WOrder.RefBody).Visible;

        /// <summary>
        /// Start is shown when there is no report, when the begin date was forced by the user, or
        /// when no timer is running.
        /// </summary>
        public bool StartVisible => WReport is null || WReport.IsForceBeginDate || !SpentTimeStarted;
        /// <summary>
        /// The state picker and the closure checkbox are mutually exclusive, switched by
        /// DisplayStatesList.
        /// </summary>
        public bool StateVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.DfState, WOrder.RefBody).Visible && backOfficeParametersService.GetWorksParameters().DisplayStatesList;
        public bool WOClosureVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.DfWOClosure, WOrder.RefBody).Visible && !backOfficeParametersService.GetWorksParameters().DisplayStatesList;

        #endregion public visibility properties

        #region public command

        public bool ComponentSelected => component != null;

        /// <summary>
        /// Commands are created lazily on first access and reused afterwards.
        /// </summary>
        public IMvxCommand AddHourCommand => addHourCommand ?? (addHourCommand = new MvxCommand(() =>
        {
            // Increments only below the hour limit, and the Hours setter still clamps the result.
            // SetSyncWanted runs even when the hours did not change.
            if (Hours < NumericHelper.MaxTimeSpanInteger) Hours += 1;
            SetSyncWanted();
        }));

        public IMvxCommand CheckClosureCommand => checkClosureCommand ?? (checkClosureCommand = new MvxCommand(() => WOClosure = !WOClosure));

        public IMvxCommand CheckCommand => checkCommand ?? (checkCommand = new MvxCommand(() => SyncWanted = !SyncWanted));

        /// <summary>
        /// ClearComponent runs on the thread pool, so its property change notifications are raised
        /// from that thread.
        /// </summary>
        public IMvxAsyncCommand ClearComponentCommand => clearComponentCommand ?? (clearComponentCommand = new MvxAsyncCommand(async () =>
        {
            await Task.Run(() => ClearComponent());
        }));

        public IMvxCommand ClearTimeCommand => clearTimeCommand ?? (clearTimeCommand = new MvxCommand(ClearStartTime));

        public IMvxCommand RemoveHourCommand => removeHourCommand ?? (removeHourCommand = new MvxCommand(() =>
        {
            // Stops at zero hours, and the minutes are kept.
            if (Hours > 0) Hours -= 1;
            SetSyncWanted();
        }));

        public IMvxAsyncCommand SelectComponentCommand => searchComponentCommand ?? (searchComponentCommand = new MvxAsyncCommand(ChooseComponent));

        public IMvxAsyncCommand SetDateCommand => setDateCommand ?? (setDateCommand = new MvxAsyncCommand(SetStartDate));

        public IMvxAsyncCommand SetTimeCommand => setTimeCommand ?? (setTimeCommand = new MvxAsyncCommand(SetStartTime));

        #endregion public command

        #endregion public properties

        #region private properties

        /// <summary>
        /// A component can only be chosen when the asset service holds components, the
        /// DisplayComponent parameter is on, and the work order itself has no component.
        /// </summary>
        bool ComponentVisible => assetsService.RefComponents.Any() && DisplayComponent && string.IsNullOrEmpty(WOrder.RefComponent);

        bool DisplayComponent { get; set; }

        #endregion private properties

        #region Commands

        #region Search Components

        /// <summary>
        /// Only the Component case changes anything; the CostCenter and Asset results are ignored.
        /// The parameter shadows the field, hence this.component.
        /// </summary>
        public void RefreshCostCenterComponent(BackOfficeAsset component, EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.CostCenter:
                    break;
                case EntityType.Asset:
                    break;
                case EntityType.Component:
                    this.component = component;
                    // Both the id and the code are stored, so the report holds a real asset link
                    // instead of free text.
                    WReport.ComponentId = component.Id;
                    WReport.RefComponent = component.Code;
                    RaiseComponentChange();
                    break;
            }
        }

        private async Task ChooseAssetWithList(string searchText, global::DMA.Common.Enums.EntityType entityType, string refParent = null)
        {
            try
            {
                // Opens the asset search, prefilled with the current text and filtered by body,
                // entity type and optional parent. The search then returns the chosen asset or
                // nothing.
                var ret = await this.navigationservice.Navigate<AssetSearchViewModel, AssetSearchViewModelParameters, ItemSearchViewModelResult<BackOfficeAsset>>(new AssetSearchViewModelParameters() { SearchText = searchText, RefBody = WOrder.RefBody, IsVerifyItemExist = this.isVerifyItemExist, EntityType = entityType, RefParent = refParent });
                // A null result or a null item, such as a closed search, leaves the report
                // unchanged.
                if (ret?.Item != null) RefreshCostCenterComponent(ret.Item, entityType);
            }
            catch (TaskCanceledException tce)
            {
                // A cancelled navigation is only traced and not reported to the user.
                MvxLog.Trace(tce.Message);
            }
        }

        private async Task ChooseComponent()
        {
            // Components are searched under the work order's AssetId, starting from the text
            // already typed.
            await ChooseAssetWithList(ComponentName, EntityType.Component, WOrder.AssetId);
        }

        /// <summary>
        /// Clears both the loaded component and the report's link, leaving no free-text reference
        /// either.
        /// </summary>
        private void ClearComponent()
        {
            component = null;
            WReport.ComponentId = string.Empty;
            WReport.RefComponent = string.Empty;
            RaiseComponentChange();
        }

        #endregion Search Components

        /// <summary>
        /// Resets the begin date to the MinValue marker and drops the forced flag, so the labels
        /// fall back and the spent-time service may set the date again.
        /// </summary>
        private void ClearStartTime()
        {
            if (WReport != null)
            {
                WReport.IsForceBeginDate = false;
                WReport.BeginDate = DateTimeOffset.MinValue;
                RaisePropertyChanged(() => BeginDateLabel);
                RaisePropertyChanged(() => BeginTimeLabel);
                SetSyncWanted();
            }
        }
        private void OnDateEdited(DateTime utcDateTime)
        {
            // A DateTime.MinValue from the dialog is treated as no answer and ignored. Otherwise
            // the UTC value is converted to a local-offset date and marked as forced, which stops
            // duration edits from moving it.
            if (WReport != null && !utcDateTime.Equals(DateTime.MinValue))
            {
                DateTimeOffset dateOffset = this.cultureAndGlobalizationService.FromUtcAndLocalTimezone(utcDateTime);
                WReport.IsForceBeginDate = true;
                WReport.BeginDate = dateOffset;
                RaisePropertyChanged(() => BeginDateLabel);
                RaisePropertyChanged(() => BeginTimeLabel);
                SetSyncWanted();
            }
        }
        private void OnSpentTimeServicePlayStarted(object sender, SpentTimeChangedEventArgs e)
        {
            // Events for other work orders are ignored. Only the flags that depend on a running
            // timer are refreshed.
            if (e.RefWO == WReport.Id)
            {
                RaisePropertyChanged(() => SpentTimeStarted);
                RaisePropertyChanged(() => SyncEnabled);
                RaisePropertyChanged(() => ClosureEnabled);
                RaisePropertyChanged(() => StartVisible);
                RaisePropertyChanged(() => StartButtonsEnabled);
            }
        }

        private void OnSpentTimeServicePlayStopped(object sender, SpentTimeChangedEventArgs e)
        {
            // Stopping the timer can change the spent time and the begin date, so the duration and
            // date labels are refreshed too.
            if (e.RefWO == WReport.Id)
            {
                RaisePropertyChanged(() => SpentTimeStarted);
                RaisePropertyChanged(() => SyncEnabled);
                RaisePropertyChanged(() => ClosureEnabled);
                RaisePropertyChanged(() => Hours);
                RaisePropertyChanged(() => Minutes);
                RaisePropertyChanged(() => BeginDateLabel);
                RaisePropertyChanged(() => BeginTimeLabel);
                RaisePropertyChanged(() => StartVisible);
                RaisePropertyChanged(() => StartButtonsEnabled);
            }
        }
        private void OnTimeEdited(DateTime utcDateTime)
        {
            // Same rules as OnDateEdited, but only the time label is refreshed.
            if (WReport != null && !utcDateTime.Equals(DateTime.MinValue))
            {
                DateTimeOffset dateOffset = this.cultureAndGlobalizationService.FromUtcAndLocalTimezone(utcDateTime);
                WReport.IsForceBeginDate = true;
                WReport.BeginDate = dateOffset;
                RaisePropertyChanged(() => BeginTimeLabel);
                SetSyncWanted();
            }
        }

        /// <summary>
        /// Refreshes every component binding and tells the parent to update, because
        /// ComponentCodeRequired feeds Required. It then marks the report for sync.
        /// </summary>
        private void RaiseComponentChange()
        {
            RaisePropertyChanged(() => ComponentCodeEnabled);
            RaisePropertyChanged(() => ComponentCodeRequired);
            RaisePropertyChanged(() => ComponentCodeVisible);
            RaisePropertyChanged(() => ComponentFullText);
            RaisePropertyChanged(() => ComponentName);
            RaisePropertyChanged(() => ComponentReadOnly);
            RaisePropertyChanged(() => ComponentSelected);
            this.ParentNeedUpdate();
            SetSyncWanted();
        }

        private async Task SetStartDate()
        {
            // The dialog starts from the existing begin date in UTC, or from the current UTC time
            // when no begin date is set.
            if (WReport != null && !WReport.BeginDate.Equals(DateTimeOffset.MinValue))
            {
                DateTimeOffset date = WReport.BeginDate;
                OnDateEdited(await messageDialog.AskDateAsync(date.UtcDateTime, transService.GetLabel(Label.DialogHintDate), transService.GetLabel(Label.DialogHintBeginReport)));
            }
            else
            {
                OnDateEdited(await messageDialog.AskDateAsync(DateTime.UtcNow, transService.GetLabel(Label.DialogHintDate), transService.GetLabel(Label.DialogHintBeginReport)));
            }
        }

        /// <summary>
        /// Same choice of starting value as SetStartDate, but the dialog asks for a time.
        /// </summary>
        private async Task SetStartTime()
        {
            if (WReport != null && !WReport.BeginDate.Equals(DateTimeOffset.MinValue))
            {
                DateTimeOffset date = WReport.BeginDate;
                OnTimeEdited(await messageDialog.AskTimeAsync(date.UtcDateTime, transService.GetLabel(Label.DialogHintDate), transService.GetLabel(Label.DialogHintBeginReport)));
            }
            else
            {
                OnTimeEdited(await messageDialog.AskTimeAsync(DateTime.UtcNow, transService.GetLabel(Label.DialogHintDate), transService.GetLabel(Label.DialogHintBeginReport)));
            }
        }

        /// <summary>
        /// When the IsReportCreated parameter is on, a report counts as created only with non-blank
        /// text or a non-zero SpentTime; when the parameter is off, it always counts as created.
        /// </summary>
        public bool IsReportCreated =>
            backOfficeParametersService.GetWorksParameters().IsReportCreated ? !string.IsNullOrWhiteSpace(WReport.Report) || WReport.SpentTime != 0 : true;

        #endregion
    }
}
