/*
 * Edits the downtime of the current work order: a duration in whole hours and minutes, a start
 * date and time, and a sync flag. The duration lives in WOrder.DowntimeTimeSpan. While
 * IsForceBeginDowntimeDate is false, each duration change recomputes BeginDowntimeDate as now
 * minus the duration. A start picked in the date or time dialog sets that flag, so later duration
 * edits leave the start alone, and ClearStartTime clears it again. Labels are raised by hand
 * because every value is read through WOrder rather than stored here.
 */
using System;
using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Common.WorkOrders;
using MvvmCross.Commands;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.ViewModels.AppWorkOrders
{
    public class AppWorkOrderDowntimeViewModel : AppWorkOrderChildViewModel, IWorkOrderBaseDowntimeViewModel
    {
        #region Membres privés

        private readonly IAppWorkOrderService appWorkOrderService;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IMessageDialog messageDialog;
        private readonly ITranslationsService transService;
        /// <summary>
        /// Upper bound on the duration, built from hours only; the Minutes setter clamps to it.
        /// </summary>
        private TimeSpan maxTimeSpan = new TimeSpan(NumericHelper.MaxTimeSpanInteger, 0, 0);
        #endregion

        #region Constructor
        public AppWorkOrderDowntimeViewModel(ICheckAuthService checkAuthService,ICurrentEditingDocument currentEditingDocument,ITranslationsService transService, IAppWorkOrderService appWorkOrderService, IMessageDialog messageDialog, ICultureAndGlobalizationService cultureAndGlobalizationService,IMvxLogProvider mvxLogProvider, INewControlService newControlService) : base(checkAuthService,currentEditingDocument,mvxLogProvider,newControlService)
        {
            this.transService = transService;
            this.appWorkOrderService = appWorkOrderService;
            this.messageDialog = messageDialog;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;

        }
        #endregion

        #region Implementation : IWorkOrderBaseDowntimeViewModel

        public int Hours
        {
            // Truncates rather than rounds, so 2h59 shows as 2 hours.
            get => (int)WOrder.DowntimeTimeSpan.TotalHours;
            set
            {
                // Negative input is ignored silently, leaving the span and the start unchanged.
                if (value < 0)
                    return;

                var currentSpan = WOrder.DowntimeTimeSpan;
                // Keeps the current minutes and seconds and replaces only the hours; this setter
                // does no clamping against maxTimeSpan.
                var time = new TimeSpan(value, currentSpan.Minutes, currentSpan.Seconds);
                WOrder.DowntimeTimeSpan = time;
                RaisePropertyChanged(() => Hours);
                // Runs after the span is stored so the derived start uses the new duration.
                SetBeginDowntimeDate();
                if (!WOrder.IsForceBeginDowntimeDate)
                { 
                    RaisePropertyChanged(() => BeginDateLabel);
                    RaisePropertyChanged(() => BeginTimeLabel);

                }
            }
        }
        public int Minutes
        {
            get => WOrder.DowntimeTimeSpan.Minutes;
            set
            {
                if (value < 0)
                    return;

                var currentSpan = WOrder.DowntimeTimeSpan;
                // TimeSpan normalises minutes of 60 or more into hours: 2 hours with 75 minutes
                // becomes 3h15.
                var time = new TimeSpan((int)currentSpan.TotalHours, value, currentSpan.Seconds);
                if(time.TotalMilliseconds > maxTimeSpan.TotalMilliseconds)
                {
                    time = maxTimeSpan;
                }
                WOrder.DowntimeTimeSpan = time;
                RaisePropertyChanged(() => Minutes);
                // Hours is raised too because overflowing minutes or the clamp can change the hour
                // count.
                RaisePropertyChanged(() => Hours);
                SetBeginDowntimeDate();
                if(!WOrder.IsForceBeginDowntimeDate)
                { 
                    RaisePropertyChanged(() => BeginDateLabel);
                    RaisePropertyChanged(() => BeginTimeLabel);

                }
            }
        }

        public override bool Required => false;

        public bool SyncWanted
        {

            get => WOrder.SyncWanted;
            set
            {
                WOrder.OldSyncWanted = value;
                // The raw request is kept in OldSyncWanted, but the stored value is whatever
                // ValidateSyncWantedValue returns for it and the parent's Required flag, so it can
                // differ from what was set.
                WOrder.SyncWanted = ValidateSyncWantedValue(WOSyncWantedSituation.OnSetValue, ParentViewModel.Required, WOrder.OldSyncWanted);
                RaisePropertyChanged(() => SyncWanted);
            }

        }

        public string BeginDateLabel => cultureAndGlobalizationService.DisplayDate(WOrder.BeginDowntimeDate);

        public string BeginLabel => transService.GetLabel(Label.Begin).ToUpper();

        public string BeginTimeLabel => cultureAndGlobalizationService.DisplayTime(WOrder.BeginDowntimeDate);

        public string DowntimeLabel => transService.GetLabel(Label.Downtime).ToUpper();

        public string DurationLabel => transService.GetLabel(Label.Duration).ToUpper();

        public string StartLabel => transService.GetLabel(Label.Begin).ToUpper();

        public string StateLabel => transService.GetLabel(Label.State).ToUpper();

        public string SyncLabel => transService.GetLabel(Label.Synced).ToUpper();

        public string SyncWOLabel => transService.GetLabel(Label.LabelSyncWO);

        public override string ViewTitle => transService.GetLabel(Label.Downtime).ToUpper();

        #endregion

        #region Commands

        private MvxCommand addHourCommand;
        /// <summary>
        /// Created once on first read. Going through the Hours setter moves the start back as well;
        /// the increment stops at NumericHelper.MaxTimeSpanInteger.
        /// </summary>
        public IMvxCommand AddHourCommand => addHourCommand = addHourCommand ?? new MvxCommand(() => { if (Hours < NumericHelper.MaxTimeSpanInteger) Hours++; });

        private MvxCommand checkCommand;
        /// <summary>
        /// Toggles through the SyncWanted setter, so the validation rule still decides the final
        /// value.
        /// </summary>
        public IMvxCommand CheckCommand => checkCommand = checkCommand ?? new MvxCommand(() => SyncWanted = !SyncWanted);

        private MvxCommand clearTimeCommand;
        public IMvxCommand ClearTimeCommand => clearTimeCommand = clearTimeCommand ?? new MvxCommand(ClearStartTime);

        private MvxCommand removeHourCommand;
        /// <summary>
        /// Stops at zero because the Hours setter ignores negative values.
        /// </summary>
        public IMvxCommand RemoveHourCommand => removeHourCommand = removeHourCommand ?? new MvxCommand(() => { if (Hours > 0) Hours--; });

        private MvxAsyncCommand setDateCommand;
        public IMvxAsyncCommand SetDateCommand => setDateCommand = setDateCommand ?? new MvxAsyncCommand(SetStartDate);

        private MvxAsyncCommand setTimeCommand;
        public IMvxAsyncCommand SetTimeCommand => setTimeCommand = setTimeCommand ?? new MvxAsyncCommand(SetStartTime);


        #endregion

        #region Properties
        public bool IsDowntimeEnabled => ViewIsEnabled;
        #endregion

        #region Methods

        private void ClearStartTime()
        {
            // Clearing unforces the start and derives it again from the duration: at 14:00 with
            // 2h15 of downtime the start becomes 11:45.
            if (WOrder != null)
            {
                WOrder.IsForceBeginDowntimeDate = false;
                // Uses the displayed hours and minutes, so any seconds in the span are not
                // subtracted here, unlike SetBeginDowntimeDate.
                WOrder.BeginDowntimeDate = cultureAndGlobalizationService.GetDateTimeOffsetNow().AddHours(-this.Hours).AddMinutes(-this.Minutes);
                RaisePropertyChanged(() => BeginDateLabel);
                RaisePropertyChanged(() => BeginTimeLabel);
                SetSyncWanted();
            }
        }

        private void OnDateEdited(DateTime utcDateTime)
        {
            // A positive comparison means the picked moment is later than the current UTC time.
            var isInTheFuture = cultureAndGlobalizationService.CompareWithUtcNow(utcDateTime) > 0;
            // DateTime.MinValue is skipped with no message and no change.
            if (WOrder != null && !utcDateTime.Equals(DateTime.MinValue) && !isInTheFuture)
            {
                var offset = cultureAndGlobalizationService.FromUtcAndLocalTimezone(utcDateTime);
                // Forcing the flag stops later Hours or Minutes edits from overwriting the chosen
                // start.
                WOrder.IsForceBeginDowntimeDate = true;
                WOrder.BeginDowntimeDate = offset;
                RaisePropertyChanged(() => BeginDateLabel);
                RaisePropertyChanged(() => BeginTimeLabel);
                SetSyncWanted();
            }
            else if (isInTheFuture)
            {
                messageDialog.SendMessage(transService.GetLabel(Label.ErrorDateTimeInTheFuture));
            }
        }

        private void OnTimeEdited(DateTime utcDateTime)
        {
            var isInTheFuture = cultureAndGlobalizationService.CompareWithUtcNow(utcDateTime) > 0;
            if (WOrder != null && !utcDateTime.Equals(DateTime.MinValue) && !isInTheFuture)
            {
                // Same rules as OnDateEdited, but only the time label is raised.
                var offset = cultureAndGlobalizationService.FromUtcAndLocalTimezone(utcDateTime);
                WOrder.IsForceBeginDowntimeDate = true;
                WOrder.BeginDowntimeDate = offset;
                RaisePropertyChanged(() => BeginTimeLabel);
                SetSyncWanted();
            }
            else if (isInTheFuture)
            {
                messageDialog.SendMessage(transService.GetLabel(Label.ErrorDateTimeInTheFuture));
            }
        }

        private void SetBeginDowntimeDate()
        {
            if (!WOrder.IsForceBeginDowntimeDate)
            {
                // Example: now 10:00 and a span of 1h30 give a start of 08:30.
                WOrder.BeginDowntimeDate = cultureAndGlobalizationService.GetDateTimeOffsetNow() - WOrder.DowntimeTimeSpan;
            }
        }

        private async Task SetStartDate()
        {
            // The dialog opens on the current start in UTC, and its answer is checked and stored
            // by OnDateEdited.
            OnDateEdited(await messageDialog.AskDateAsync(WOrder.BeginDowntimeDate.UtcDateTime, transService.GetLabel(Label.Start), transService.GetLabel(Label.DowntimeStart)));
        }

        private async Task SetStartTime()
        {
            OnTimeEdited(await messageDialog.AskTimeAsync(WOrder.BeginDowntimeDate.UtcDateTime, transService.GetLabel(Label.Start), transService.GetLabel(Label.DowntimeStart)));
        }
        #endregion
    }
}
