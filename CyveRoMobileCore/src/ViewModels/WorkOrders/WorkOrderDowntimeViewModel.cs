/*
 * Edits the downtime of the current work order's report: a duration split into hours and minutes,
 * and a begin date. Unless the user has forced a begin date, every duration change recomputes that
 * date as now minus the duration. Picking a date or time through the dialog service marks the
 * begin date as forced, and clearing resets it. Dates later than UTC now are refused with a
 * translated error message. Each edit re-notifies the affected labels so bound views refresh, then
 * calls the base class SetSyncWanted.
 */
using DMA.Common.Enums;
using DMA.Common.Helpers;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Commands;
using System;
using System.Threading.Tasks;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderDowntimeViewModel : WorkOrderChildViewModel, Common.WorkOrders.IWorkOrderBaseDowntimeViewModel
    {
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IMessageDialog messageDialog;
        private readonly ITranslationsService transService;
        /// <summary>
        /// Upper bound on the downtime duration, NumericHelper.MaxTimeSpanInteger whole hours. The
        /// Minutes setter clamps to it, and the add-hour command stops at it.
        /// </summary>
        private TimeSpan maxTimeSpan = new TimeSpan(NumericHelper.MaxTimeSpanInteger, 0, 0); 
               
        public WorkOrderDowntimeViewModel(ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument, ITranslationsService transService, IMvxLogProvider mvxLogProvider, IBackOfficeParametersService backOfficeParametersService, IMessageDialog messageDialog, ICultureAndGlobalizationService cultureAndGlobalizationService, INewControlService newControlService) : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.transService = transService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.messageDialog = messageDialog;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            // Read once at construction from the back office works parameters.
            this.AssetReadOnly = this.backOfficeParametersService.GetWorksParameters().AssetReadOnly;
        }

        public bool AssetReadOnly { get; set; }
        
        /// <summary>
        /// The getter returns total hours, not the hour component, so 1 day 2 hours reads as 26,
        /// and the cast truncates any fraction. WReport must be non-null.
        /// </summary>
        public int Hours
        {
            get
            {
                return (int)WReport.DowntimeTimeSpan.TotalHours;
            }
            set
            {
                // Negative values are ignored. The new span keeps the current minutes and seconds:
                // with 2h 30m stored, setting 5 gives 5h 30m. Clamping to maxTimeSpan happens in
                // Minutes and in AddHourCommand, not in this setter.
                if (value >= 0)
                {
                    var downtime = WReport.DowntimeTimeSpan;
                    TimeSpan ts = new TimeSpan(value, downtime.Minutes, downtime.Seconds);

                    this.WReport.DowntimeTimeSpan = ts;
                    
                    this.RaisePropertyChanged(() => Hours);

                    // The begin date is recomputed from the new duration before its labels are
                    // notified. The labels are re-raised only when that date is derived rather
                    // than forced by the user.
                    this.SetBeginDowntimeDate();
                    if (!WReport.IsForceDowntimeBeginDate)
                    {
                        this.RaisePropertyChanged(() => BeginDateLabel);
                        this.RaisePropertyChanged(() => BeginTimeLabel);
                    }
                    
                    this.SetSyncWanted();
                }              
            }
        }

        public int Minutes
        {
            get
            {
                return WReport.DowntimeTimeSpan.Minutes;
            }
            set
            {
                if (value >= 0)
                {
                    var downtime = WReport.DowntimeTimeSpan;
                    // Hours comes from TotalHours, so durations beyond a day are kept. A value
                    // above 59 rolls into hours: 1h with 90 minutes becomes 2h 30m.
                    TimeSpan ts = new TimeSpan((int)downtime.TotalHours, value, downtime.Seconds);

                    // Anything above the maximum is replaced by the maximum itself. Hours is
                    // notified as well because the minutes value can change the hour count.
                    if (ts.TotalMilliseconds > maxTimeSpan.TotalMilliseconds)
                    {
                        ts = maxTimeSpan;
                    }                    

                    this.WReport.DowntimeTimeSpan = ts;

                    this.RaisePropertyChanged(() => Minutes);
                    this.RaisePropertyChanged(() => Hours);

                    this.SetBeginDowntimeDate();
                    if (!WReport.IsForceDowntimeBeginDate)
                    {
                        this.RaisePropertyChanged(() => BeginDateLabel);
                        this.RaisePropertyChanged(() => BeginTimeLabel);
                    }
                    
                    this.SetSyncWanted();
                }                
            }
        }

        public override bool Required => false;

        public string BeginDateLabel
        {
            get
            {
                // Shows today's date from UTC now when there is no report or the begin date is
                // unset (MinValue). In the same case the time label below is empty instead.
                string result = cultureAndGlobalizationService.DisplayDate(DateTimeOffset.UtcNow);
                if (WReport != null && !WReport.BeginDowntimeDate.Equals(DateTimeOffset.MinValue))
                {
                    result = cultureAndGlobalizationService.DisplayDate(WReport.BeginDowntimeDate);
                }

                return result;
            }
        }

        public string BeginLabel => this.transService.GetLabel(Label.StartDate).ToUpper();

        public string BeginTimeLabel
        {
            get
            {
                string result = string.Empty;
                if (WReport != null && !WReport.BeginDowntimeDate.Equals(DateTimeOffset.MinValue))
                {
                    result = cultureAndGlobalizationService.DisplayTime(WReport.BeginDowntimeDate);
                }

                return result;
            }
        }

        public string ComponentCodeLabel => this.transService.GetLabel(Label.ItemCode);

        public string DowntimeLabel => this.transService.GetLabel(Label.Downtime).ToUpper();

        public string DurationLabel => this.transService.GetLabel(Label.Duration).ToUpper();
               
        public override string ViewTitle => this.transService.GetLabel(Label.Downtime).ToUpper();

        /// <summary>
        /// Mirrors the base ViewIsEnabled flag under a downtime-specific name.
        /// </summary>
        public bool IsDowntimeEnabled => this.ViewIsEnabled;

        public IMvxCommand AddHourCommand
        {
            get
            {
                // Increments only while below MaxTimeSpanInteger hours. SetSyncWanted runs even
                // when the cap blocks the increment, and also inside the Hours setter when it does
                // not.
                addHourCommand = addHourCommand ?? new MvxCommand(() => { if (this.Hours < NumericHelper.MaxTimeSpanInteger) this.Hours++; this.SetSyncWanted(); });
                return addHourCommand;
            }
        }
        private MvxCommand addHourCommand;

        public IMvxCommand ClearTimeCommand
        {
            get
            {
                clearTimeCommand = clearTimeCommand ?? new MvxCommand(ClearStartTime);
                return clearTimeCommand;
            }
        }
        private MvxCommand clearTimeCommand;

        public IMvxCommand RemoveHourCommand
        {
            get
            {
                // Stops at zero hours and leaves the minutes part untouched. SetSyncWanted runs
                // whether or not the hour count changed.
                removeHourCommand = removeHourCommand ?? new MvxCommand(() => { if (this.Hours > 0) this.Hours--; this.SetSyncWanted(); });
                return removeHourCommand;
            }
        }
        private MvxCommand removeHourCommand;

        public IMvxAsyncCommand SetDateCommand
        {
            get
            {
                // Each command is created lazily on first access and the same instance is reused
                // afterwards.
                setDateCommand = setDateCommand ?? new MvxAsyncCommand(SetStartDate);
                return setDateCommand;
            }
        }
        private MvxAsyncCommand setDateCommand;

        public IMvxAsyncCommand SetTimeCommand
        {
            get
            {
                setTimeCommand = setTimeCommand ?? new MvxAsyncCommand(SetStartTime);
                return setTimeCommand;
            }
        }
        private MvxAsyncCommand setTimeCommand; 

        /// <summary>
        /// Unforcing the begin date and setting it to MinValue makes the labels fall back to their
        /// defaults. The next duration change then derives the begin date again.
        /// </summary>
        private void ClearStartTime()
        {
            if (WReport != null)
            {
                this.WReport.IsForceDowntimeBeginDate = false;
                this.WReport.BeginDowntimeDate = DateTimeOffset.MinValue;

                this.RaisePropertyChanged(() => BeginDateLabel);
                this.RaisePropertyChanged(() => BeginTimeLabel);

                this.SetSyncWanted();
            }
        }

        /// <summary>
        /// A MinValue result changes nothing. A value later than UTC now shows the error label and
        /// leaves the report unchanged. Otherwise the UTC value is converted to a local-timezone
        /// offset and stored as a forced begin date.
        /// </summary>
        private void OnDateEdited(DateTime utcDateTime)
        {
            bool isATimeAheadFromUtcNow = cultureAndGlobalizationService.CompareWithUtcNow(utcDateTime) > 0;
            if (WReport != null && !utcDateTime.Equals(DateTime.MinValue) && !isATimeAheadFromUtcNow)
            {
                DateTimeOffset date = cultureAndGlobalizationService.FromUtcAndLocalTimezone(utcDateTime);
                this.WReport.IsForceDowntimeBeginDate = true;
                this.WReport.BeginDowntimeDate = date;

                this.RaisePropertyChanged(() => BeginDateLabel);
                this.RaisePropertyChanged(() => BeginTimeLabel);

                this.SetSyncWanted();
            }
            else if (isATimeAheadFromUtcNow)
            {
                this.messageDialog.SendMessage(transService.GetLabel(Label.StartEndDateMessageError));
            }
        }

        /// <summary>
        /// Follows the same rules as OnDateEdited, but only the time label is re-raised.
        /// </summary>
        private void OnTimeEdited(DateTime utcDateTime)
        {
            bool isATimeAheadFromUtcNow = cultureAndGlobalizationService.CompareWithUtcNow(utcDateTime) > 0;
            if (WReport != null && !utcDateTime.Equals(DateTime.MinValue) && !isATimeAheadFromUtcNow)
            {
                DateTimeOffset date = cultureAndGlobalizationService.FromUtcAndLocalTimezone(utcDateTime);
                this.WReport.IsForceDowntimeBeginDate = true;
                this.WReport.BeginDowntimeDate = date;

                this.RaisePropertyChanged(() => BeginTimeLabel);

                this.SetSyncWanted();
            }
            else if (isATimeAheadFromUtcNow)
            {
                this.messageDialog.SendMessage(transService.GetLabel(Label.StartEndDateMessageError));
            }
        }

        /// <summary>
        /// With now at 14:00 and a duration of 2h 30m, the begin date becomes 11:30 the same day.
        /// Nothing is changed when the user has forced a date. WReport must be non-null.
        /// </summary>
        private void SetBeginDowntimeDate()
        {
            if (!WReport.IsForceDowntimeBeginDate)
            {
                this.WReport.BeginDowntimeDate = cultureAndGlobalizationService.GetDateTimeOffsetNow() - WReport.DowntimeTimeSpan;
            }
        }

        /// <summary>
        /// Opens the date picker at the current begin date in UTC, or at UTC now when none is set.
        /// The answer is then passed through OnDateEdited for validation and storage.
        /// </summary>
        private async Task SetStartDate()
        {
            if (WReport != null && !WReport.BeginDowntimeDate.Equals(DateTimeOffset.MinValue))
            {
                OnDateEdited(await this.messageDialog.AskDateAsync(WReport.BeginDowntimeDate.UtcDateTime, transService.GetLabel(Label.Start), transService.GetLabel(Label.Clear)));
            }
            else
            {
                OnDateEdited(await this.messageDialog.AskDateAsync(DateTime.UtcNow, transService.GetLabel(Label.Start), transService.GetLabel(Label.Clear)));
            }
        }

        /// <summary>
        /// Time-picker counterpart of SetStartDate, whose answer goes through OnTimeEdited.
        /// </summary>
        private async Task SetStartTime()
        {
            if (WReport != null && !WReport.BeginDowntimeDate.Equals(DateTimeOffset.MinValue))
            {
                OnTimeEdited(await this.messageDialog.AskTimeAsync(WReport.BeginDowntimeDate.UtcDateTime, transService.GetLabel(Label.Start), transService.GetLabel(Label.Clear)));
            }
            else
            {
                OnTimeEdited(await this.messageDialog.AskTimeAsync(DateTime.UtcNow, transService.GetLabel(Label.Start), transService.GetLabel(Label.Clear)));
            }
        }
    }
}
