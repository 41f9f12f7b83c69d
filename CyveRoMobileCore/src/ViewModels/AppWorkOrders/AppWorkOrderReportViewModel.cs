/*
 * View model for the report part of an app work order: it exposes the spent time, begin date,
 * report text, state, closure and sync flags stored on the shared WOrder, and raises
 * property-changed notifications so bound views refresh. Changing hours or minutes clamps the span
 * to maxTimeSpan, moves the begin date to now minus the spent time unless the begin date is
 * forced, and reports the change through spentTimeService. The date and time dialogs force a
 * user-chosen begin date, and ClearTimeCommand returns to the computed one. The constructor
 * subscribes to the spent-time service's start and stop events, and ParentViewDestroy removes
 * those handlers. The component members are plain properties with no behaviour beyond their
 * accessors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common.Enums;
using DMA.Common.ModelsAbstractClass;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Common.WorkOrders;
using MvvmCross.Commands;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.ViewModels.AppWorkOrders
{
    /// <summary>
    /// Reads and writes WOrder from the base class for every property, so WOrder must be set before
    /// bindings read these members; only StartVisible and the dialog and clear handlers check it
    /// for null.
    /// </summary>
    public class AppWorkOrderReportViewModel : AppWorkOrderChildViewModel, IWorkOrderBaseReportViewModel
    {
        #region constructor and destructors
        private readonly IAppWorkOrderService appWorkOrderService;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IMessageDialog messageDialog;
        private readonly IWorkOrderSpentTimeService spentTimeService;
        private readonly ITranslationsService transService;
        private MvxCommand addHourCommand;
        private MvxCommand checkClosureCommand;
        private MvxCommand checkCommand;
        private MvxCommand clearTimeCommand;
        private MvxCommand removeHourCommand;
        private MvxAsyncCommand setDateCommand;
        private MvxAsyncCommand setTimeCommand;
        public AppWorkOrderReportViewModel(ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument, ITranslationsService transService,
            IBackOfficeParametersService backOfficeParametersService, IAppWorkOrderService appWorkOrderService, IWorkOrderSpentTimeService spentTimeService,
            IMessageDialog messageDialog, ICultureAndGlobalizationService cultureAndGlobalizationService, IMvxLogProvider mvxLogProvider, INewControlService newControlService) : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.transService = transService;
            this.appWorkOrderService = appWorkOrderService;
            this.spentTimeService = spentTimeService;
            this.messageDialog = messageDialog;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.backOfficeParametersService = backOfficeParametersService;
            // The spent-time service can outlive this view model, so these handlers are removed
            // again in ParentViewDestroy.
            this.spentTimeService.PlayStarted += OnSpentTimeServicePlayStarted;
            this.spentTimeService.PlayStopped += OnSpentTimeServicePlayStopped;
        }
        public override void ParentViewDestroy(bool viewFinishing)
        {
            base.ParentViewDestroy(viewFinishing);
            spentTimeService.PlayStarted -= OnSpentTimeServicePlayStarted;
            spentTimeService.PlayStopped -= OnSpentTimeServicePlayStopped;
        }
        #endregion
        #region IWorkOrderBaseReportViewModel
        /// <summary>
        /// True only when the report text is null or empty and the control service marks the work
        /// report control as required.
        /// </summary>
        public bool ReportRequired => string.IsNullOrEmpty(Report) && NewControlService.IsRequired(ControlIdentifier.WorkReport);
        public int Hours
        {
            get
            {
                // Casting TotalHours keeps whole days inside the hour count, so 1 day 2 hours
                // reads as 26 rather than 2.
                return (int)WOrder.SpentTimeSpan.TotalHours;
            }
            set
            {
                // Negative values are ignored without any notification.
                if (value >= 0)
                {
                    var startValue = WOrder.SpentTimeSpan;

                    // Keeps the current minutes and seconds and replaces only the hours, e.g.
                    // 2:30:15 with value 3 becomes 3:30:15.
                    var newTimeSpan = new TimeSpan(value, startValue.Minutes, startValue.Seconds);
                    // Caps the span at maxTimeSpan, which is MaxTimeSpanInteger whole hours with
                    // zero minutes and seconds.
                    if(newTimeSpan.TotalMilliseconds > maxTimeSpan.TotalMilliseconds)
                    {
                        newTimeSpan = maxTimeSpan;
                    }

                    WOrder.SpentTimeSpan = newTimeSpan;
                    RaisePropertyChanged(() => Hours);

                    // The begin date is recomputed from the new span before its labels are raised;
                    // when the begin date is forced it is left unchanged, so no label refresh is
                    // needed.
                    SetBeginDate();
                    if (!WOrder.IsForceBeginDate)
                    {
                        RaisePropertyChanged(() => BeginDateLabel);
                        RaisePropertyChanged(() => BeginTimeLabel);
                    }

                    // Signalled after WOrder has been updated, so listeners read the new span.
                    spentTimeService.ThrowSpentTimeChanged(WOrder.Id);
                }
            }
        }
        public int Minutes
        {
            get
            {
                return WOrder.SpentTimeSpan.Minutes;
            }
            set
            {
                if (value >= 0)
                {
                    var startValue = WOrder.SpentTimeSpan;
                    // The TimeSpan constructor carries overflowing minutes into hours, e.g.
                    // 1:00:00 with value 75 becomes 2:15:00, which is why Hours is raised as well.
                    var newTimeSpan = new TimeSpan((int)startValue.TotalHours, value, startValue.Seconds);
                    if (newTimeSpan.TotalMilliseconds > maxTimeSpan.TotalMilliseconds)
                    {
                        newTimeSpan = maxTimeSpan;
                    }

                    WOrder.SpentTimeSpan = newTimeSpan;

                    RaisePropertyChanged(() => Minutes);
                    RaisePropertyChanged(() => Hours);

                    SetBeginDate();
                    if (!WOrder.IsForceBeginDate)
                    {
                        RaisePropertyChanged(() => BeginDateLabel);
                        RaisePropertyChanged(() => BeginTimeLabel);
                    }

                    spentTimeService.ThrowSpentTimeChanged(WOrder.Id);
                }

            }
        }
        public string Report
        {
            get => WOrder.Report;
            set
            {
                WOrder.Report = value;
                RaisePropertyChanged(() => Report);
                RaisePropertyChanged(() => ReportRequired);

                // Marks the order for sync through the base class after every report edit.
                SetSyncWanted();
            }
        }
        /// <summary>
        /// When IsReportCreated is false the report is never required.
        /// </summary>
        public override bool Required => IsReportCreated ? ReportRequired : false;
        public bool SpentTimeStarted => spentTimeService.IsStarted(WOrder);
        public WorkState State
        {
            // Returns null when no state in the service matches the order's RefState.
            get => appWorkOrderService.States.FirstOrDefault(x => x.Id == WOrder.RefState);
            set
            {
                WOrder.RefState = value.Id;
                RaisePropertyChanged(() => State);
            }
        }
        public List<WorkState> States
        {
            get
            {
                // Builds a new sorted copy on every read, ordered by Value with current-culture
                // comparison, leaving the service's own list order untouched.
                var result = new List<WorkState>();
                Comparison<WorkState> comparer = new Comparison<WorkState>(
                          (s1, s2) => string.Compare(s1.Value, s2.Value, StringComparison.CurrentCulture));

                result.AddRange(appWorkOrderService.States);
                result.Sort(comparer);

                return result;
            }
        }
        public bool SyncWanted
        {
            get => WOrder.SyncWanted;
            set
            {
                // The raw value is kept in OldSyncWanted, while SyncWanted holds whatever
                // ValidateSyncWantedValue returns for the parent's Required flag, so the bound
                // value can differ from the value that was set.
                WOrder.OldSyncWanted = value;
                WOrder.SyncWanted = ValidateSyncWantedValue(WOSyncWantedSituation.OnSetValue, ParentViewModel.Required, WOrder.OldSyncWanted);

                RaisePropertyChanged(() => SyncWanted);
            }
        }
        public bool WOClosure
        {
            get => WOrder.WOClosure;
            set
            {
                WOrder.WOClosure = value;
                RaisePropertyChanged(() => WOClosure);
            }
        }
        #endregion
        #region Labels
        public string BeginDateLabel => cultureAndGlobalizationService.DisplayDate(WOrder.BeginDate);
        /// <summary>
        /// BeginLabel and StartLabel resolve the same translation key.
        /// </summary>
        public string BeginLabel => transService.GetLabel(Label.BeginDatetime).ToUpper();
        public string BeginTimeLabel => cultureAndGlobalizationService.DisplayTime(WOrder.BeginDate);
        public string ClosureLabel => transService.GetLabel(Label.BillingClosure).ToUpper();
        public string ReportLabel => transService.GetLabel(Label.Report).ToUpper();
        public string SpentTimeLabel => transService.GetLabel(Label.SpentTime).ToUpper();
        public string StartLabel => transService.GetLabel(Label.BeginDatetime).ToUpper();
        public string StateLabel => transService.GetLabel(Label.State).ToUpper();
        public string SyncLabel => transService.GetLabel(Label.Sync).ToUpper();
        public string SyncWOLabel => transService.GetLabel(Label.UploadWorkOrder);
        public override string ViewTitle => transService.GetLabel(Label.WorkReport).ToUpper();
        #endregion
        #region Enabled
        public bool ClosureEnabled => true;
        /// <summary>
        /// Enabled only when the whole view is enabled and the control service enables this control
        /// for the order's body.
        /// </summary>
        public bool ReportEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.WorkReport, WOrder.RefBody).Enabled;
        public bool SpentTimeEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.WorkReportSpentTimeLabel, WOrder.RefBody).Enabled;
        public bool StartButtonsEnabled
        {
            get
            {
                // Start buttons are disabled while the view is disabled or while spent-time
                // tracking is running for this order.
                if (!ViewIsEnabled)
                {
                    return false;
                }
                else
                {
                    return !SpentTimeStarted;
                }
            }
        }
        public bool StartEnabled => ViewIsEnabled;
        public bool StateEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.WorkState, WOrder.RefBody).Enabled;
        /// <summary>
        /// Sync cannot be toggled while spent time is running or while the parent view model
        /// reports a required field.
        /// </summary>
        public bool SyncEnabled => !SpentTimeStarted && !ParentViewModel.Required;
        #endregion
        #region Visible
        public bool ReportVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.WorkReport, WOrder.RefBody).Visible;
        /// <summary>
        /// Start fields stay visible without an order, with a forced begin date, or while tracking
        /// is stopped.
        /// </summary>
        public bool StartVisible => WOrder == null || WOrder.IsForceBeginDate || !SpentTimeStarted;
        /// <summary>
        /// DisplayStatesList decides which control is shown: the state list when it is true, the
        /// closure checkbox when it is false, and both still depend on control-service visibility.
        /// </summary>
        public bool StateVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.WorkState, WOrder.RefBody).Visible && backOfficeParametersService.GetWorksParameters().DisplayStatesList;
        public bool WOClosureVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.WorkOrderClosure, WOrder.RefBody).Visible && !backOfficeParametersService.GetWorksParameters().DisplayStatesList;
        #endregion
        #region Commands
        public IMvxCommand AddHourCommand
        {
            get
            {
                // Each command is created lazily once and the same instance is returned
                // afterwards.
                addHourCommand = addHourCommand ?? new MvxCommand(() =>
                {
                    // Stops at MaxTimeSpanInteger hours; the Hours setter also clamps to
                    // maxTimeSpan.
                    if (Hours < NumericHelper.MaxTimeSpanInteger) Hours++;
                }) ;
                return addHourCommand;
            }
        }

        public IMvxCommand CheckClosureCommand
        {
            get
            {
                checkClosureCommand = checkClosureCommand ?? new MvxCommand(() => WOClosure = !WOClosure);
                return checkClosureCommand;
            }
        }
        public IMvxCommand CheckCommand
        {
            get
            {
                checkCommand = checkCommand ?? new MvxCommand(() => SyncWanted = !SyncWanted);
                return checkCommand;
            }
        }
        public IMvxCommand ClearTimeCommand
        {
            get
            {
                clearTimeCommand = clearTimeCommand ?? new MvxCommand(ClearStartTime);
                return clearTimeCommand;
            }
        }
        public IMvxCommand RemoveHourCommand
        {
            get
            {
                removeHourCommand = removeHourCommand ?? new MvxCommand(() =>
                {
                    // Stops at zero, matching the setter that ignores negative values.
                    if (Hours > 0) Hours--;
                });
                return removeHourCommand;
            }
        }
        public IMvxAsyncCommand SetDateCommand
        {
            get
            {
                setDateCommand = setDateCommand ?? new MvxAsyncCommand(SetStartDate);
                return setDateCommand;
            }
        }
        public IMvxAsyncCommand SetTimeCommand
        {
            get
            {
                setTimeCommand = setTimeCommand ?? new MvxAsyncCommand(SetStartTime);
                return setTimeCommand;
            }
        }
        #endregion
        #region Eventos
        /// <summary>
        /// Drops a user-chosen begin date and goes back to a computed one.
        /// </summary>
        private void ClearStartTime()
        {
            if (WOrder != null)
            {
                WOrder.IsForceBeginDate = false;
                // Uses only hours and minutes, so seconds are ignored: at 10:00 with 1 hour 20
                // minutes spent, the begin date becomes 8:40.
                WOrder.BeginDate = cultureAndGlobalizationService.GetDateTimeOffsetNow().AddHours(-Hours).AddMinutes(-Minutes);

                RaisePropertyChanged(() => BeginDateLabel);
                RaisePropertyChanged(() => BeginTimeLabel);

                SetSyncWanted();
            }
        }
        private void OnDateEdited(DateTime utcDateTime)
        {
            // A DateTime.MinValue result from the dialog leaves the order unchanged.
            if (WOrder != null && !utcDateTime.Equals(DateTime.MinValue))
            {
                // The dialog works in UTC, so the value is converted to the local timezone before
                // it is stored.
                var localDateTime = cultureAndGlobalizationService.FromUtcAndLocalTimezone(utcDateTime);
                // Forcing the begin date stops later hour and minute edits from recomputing it in
                // SetBeginDate.
                WOrder.IsForceBeginDate = true;
                WOrder.BeginDate = localDateTime;

                RaisePropertyChanged(() => BeginDateLabel);
                RaisePropertyChanged(() => BeginTimeLabel);

                SetSyncWanted();
            }
        }
        private void OnSpentTimeServicePlayStarted(object sender, SpentTimeChangedEventArgs e)
        {
            // The service raises events for any work order, so only those for this order refresh
            // bindings.
            if (e.RefWO == WOrder.Id)
            {
                RaisePropertyChanged(() => SpentTimeStarted);
                RaisePropertyChanged(() => SyncEnabled);

                RaisePropertyChanged(() => StartVisible);
                RaisePropertyChanged(() => StartButtonsEnabled);
            }
        }
        private void OnSpentTimeServicePlayStopped(object sender, SpentTimeChangedEventArgs e)
        {
            if (e.RefWO == WOrder.Id)
            {
                RaisePropertyChanged(() => SpentTimeStarted);
                RaisePropertyChanged(() => SyncEnabled);

                // Stopping also refreshes hours, minutes and begin date labels along with the
                // enabled and visible flags; starting refreshes only the flags.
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
            if (WOrder != null && !utcDateTime.Equals(DateTime.MinValue))
            {
                var localDateTime = cultureAndGlobalizationService.FromUtcAndLocalTimezone(utcDateTime);
                WOrder.IsForceBeginDate = true;
                WOrder.BeginDate = localDateTime;

                // Only the time label is raised here, unlike OnDateEdited, which refreshes both
                // date and time labels.
                RaisePropertyChanged(() => BeginTimeLabel);

                SetSyncWanted();
            }
        }
        /// <summary>
        /// Places the begin date at now minus spent time, e.g. at 12:00 with 3:30 spent it becomes
        /// 8:30; a forced begin date is left as is.
        /// </summary>
        private void SetBeginDate()
        {
            if (!WOrder.IsForceBeginDate)
            {
                WOrder.BeginDate = cultureAndGlobalizationService.GetDateTimeOffsetNow() - WOrder.SpentTimeSpan;
            }
        }
        private async Task SetStartDate()
        {
            // The dialog opens on the current begin date in UTC, and its result is handed to
            // OnDateEdited.
            OnDateEdited(await messageDialog.AskDateAsync(WOrder.BeginDate.UtcDateTime, transService.GetLabel(Label.Confirm), transService.GetLabel(Label.Cancel)));
        }
        private async Task SetStartTime()
        {
            OnTimeEdited(await messageDialog.AskTimeAsync(WOrder.BeginDate.UtcDateTime, transService.GetLabel(Label.Confirm), transService.GetLabel(Label.Cancel)));
        }
        #endregion
        #region Public Methods
        public bool IsReportCreated
        {
            get
            {
                // With the back-office IsReportCreated parameter set, a report counts as created
                // once it has non-blank text or nonzero SpentTime; with the parameter cleared it
                // always counts as created.
                if (backOfficeParametersService.GetWorksParameters().IsReportCreated)
                    return !string.IsNullOrWhiteSpace(WOrder.Report) || WOrder.SpentTime != 0;
                else
                    return true;
            }
        }
        #endregion

        #region ClearComponent
        private IMvxAsyncCommand clearComponentCommand;
        public IMvxAsyncCommand ClearComponentCommand
        {
            get
            {
                clearComponentCommand = clearComponentCommand ?? new MvxAsyncCommand(ClearComponent);
                return clearComponentCommand;
            }
        }
        private async Task ClearComponent()
        {
            // Clears ComponentName on a thread-pool task; no property-changed notification is
            // raised for it.
            await Task.Run(() => ComponentName = string.Empty);
        }
        #endregion;
        #region ComponentCode
        public bool ComponentCodeEnabled { get; set; }
        public string ComponentCodeLabel { get; set; }
        public bool ComponentCodeRequired { get; set; }
        /// <summary>
        /// Always hidden; the other component code properties are plain settable values.
        /// </summary>
        public bool ComponentCodeVisible => false;
        #endregion;
        #region ComponentName
        public string ComponentFullText { get; set; }
        public string ComponentName { get; set; }
        public bool ComponentReadOnly { get; set; }
        public bool ComponentSelected { get; set; }
        #endregion
        #region SelectComponent
        private IMvxAsyncCommand searchComponentCommand;
        public IMvxAsyncCommand SelectComponentCommand
        {
            get
            {
                // Runs the same ClearComponent method as ClearComponentCommand.
                searchComponentCommand = searchComponentCommand ?? new MvxAsyncCommand(ClearComponent);
                return searchComponentCommand;
            }
        }
        #endregion;

        /// <summary>
        /// Upper bound applied by the Hours and Minutes setters.
        /// </summary>
        private TimeSpan maxTimeSpan = new TimeSpan(NumericHelper.MaxTimeSpanInteger, 0, 0);
    }
}
