/*
 * Child page of the work-order advanced filter that edits sync settings: a lower and an upper day
 * limit, each with an on/off switch, plus a reset-last-sync time. The properties read straight
 * from IWorkOrderAdvancedFilterService and write back through it, so the page keeps no copy of the
 * values. Each setter or command raises notifications for every property whose displayed value it
 * can alter. Commands are created on first access and cached in fields. Picking a new time stores
 * it as UTC and clears five daily complete-sync flags in IMainSettings.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Commands;
using MvvmCross.Logging;
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrderAdvancedFilter
{
    public sealed class WorkOrderAdvancedFilterGeneralViewModel : WorkOrderAdvancedFilterChildViewModel
    {
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IMessageDialog MessageDialog;
        private readonly IMainSettings settings;
        private readonly ITranslationsService translationsService;
        private readonly IWorkOrderAdvancedFilterService workOrderAdvancedFilterService;

        private MvxAsyncCommand editTimeCommand;
        private MvxCommand lowerLimitAddDayCommand;
        private MvxCommand lowerLimitCheckCommand;
        private MvxCommand lowerLimitRemoveDayCommand;
        private MvxCommand upperLimitAddDayCommand;
        private MvxCommand upperLimitCheckCommand;
        private MvxCommand upperLimitRemoveDayCommand;

        public WorkOrderAdvancedFilterGeneralViewModel(ICheckAuthService checkAuthService, IMainSettings settings, ITranslationsService transService, IMessageDialog messDial,
            IWorkOrderAdvancedFilterService workOrderAdvancedFilterService, IMvxLogProvider mvxLogProvider , ICultureAndGlobalizationService cultureAndGlobalizationService, INewControlService newControlService)
            : base(checkAuthService, mvxLogProvider, newControlService)
        {
            this.settings = settings;
            this.translationsService = transService;
            this.MessageDialog = messDial;
            this.workOrderAdvancedFilterService = workOrderAdvancedFilterService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
        }

        public bool CanSetResetLastSyncTime => true;

        public bool LowerLimitCheckBoxEnabled => true;

        /// <summary>
        /// The getter reads SyncLowerLimitDays while the setter calls LowerLimitSetDays, so after a
        /// write the view shows whatever the service then reports.
        /// </summary>
        public int? LowerLimitDays
        {
            get => workOrderAdvancedFilterService.SyncLowerLimitDays;
            set
            {
                workOrderAdvancedFilterService.LowerLimitSetDays(value);
                RaisePropertyChanged(() => LowerLimitDays);
            }
        }

        public bool LowerLimitEnabled
        {
            // Toggling also raises LowerLimitDays, so views bound to the day count re-read it
            // after the switch changes.
            get => workOrderAdvancedFilterService.SyncLowerLimitEnabled;
            set
            {
                workOrderAdvancedFilterService.SyncLowerLimitEnabled = value;
                RaisePropertyChanged(() => LowerLimitEnabled);
                RaisePropertyChanged(() => LowerLimitDays);
            }
        }

        public DateTime ResetLastSyncDateTime
        {
            // Setting this raises both itself and ResetLastSyncTime. ResetLastSyncTime has no
            // setter of its own and would otherwise stay stale in the view.
            get => workOrderAdvancedFilterService.ResetLastSyncTime;
            set
            {
                workOrderAdvancedFilterService.ResetLastSyncTime = value;
                RaisePropertyChanged(() => ResetLastSyncDateTime);
                RaisePropertyChanged(() => ResetLastSyncTime);
            }
        }

        public string ResetLastSyncTime
        {
            // Derived on each read: converts the stored value with
            // ConvertUtcDatetimeToLocalDateTimeOffset, then formats only the DateTime part of the
            // result through DisplayTime.
            get
            {
                var date = cultureAndGlobalizationService.ConvertUtcDatetimeToLocalDateTimeOffset(ResetLastSyncDateTime);
                return cultureAndGlobalizationService.DisplayTime(date.DateTime);
            }
        }

        public bool UpperLimitCheckBoxEnabled => true;

        public int? UpperLimitDays
        {
            // Mirrors LowerLimitDays: it reads SyncUpperLimitDays and writes through
            // UpperLimitSetDays.
            get => workOrderAdvancedFilterService.SyncUpperLimitDays;
            set
            {
                workOrderAdvancedFilterService.UpperLimitSetDays(value);
                RaisePropertyChanged(() => UpperLimitDays);
            }
        }

        public bool UpperLimitEnabled
        {
            // Like LowerLimitEnabled, this also raises the matching day count.
            get => workOrderAdvancedFilterService.SyncUpperLimitEnabled;
            set
            {
                workOrderAdvancedFilterService.SyncUpperLimitEnabled = value;
                RaisePropertyChanged(() => UpperLimitEnabled);
                RaisePropertyChanged(() => UpperLimitDays);
            }
        }

        public string DaysLabel => translationsService.GetLabel(DMA.Common.Enums.Label.DAYS_LABEL);
        public string DaysLowerLimitLabel => translationsService.GetLabel(DMA.Common.Enums.Label.DAYS_LABEL_LOWER_LIMIT);
        public string DaysUpperLimitLabel => translationsService.GetLabel(DMA.Common.Enums.Label.DAYS_LABEL_UPPER_LIMIT);
        public string SyncDateSectionLabel => translationsService.GetLabel(DMA.Common.Enums.Label.SYNCDATESECTIONLABEL);

        public string ValidateButtonLabel => translationsService.GetLabel(DMA.Common.Enums.Label.DRAWING_BUTTON_LABEL_OK);

        public override string ViewTitle => translationsService.GetLabel(DMA.Common.Enums.Label.SYNCSETTINGSHEADER);

        public string WOSyncDiffTimeParamLabel => translationsService.GetLabel(DMA.Common.Enums.Label.WOSYNCDIFFTIMEPARAMLABEL);

        /// <summary>
        /// Each command below is built on first access and kept in its backing field, so later
        /// reads return the same instance.
        /// </summary>
        public IMvxAsyncCommand EditTimeCommand
            => editTimeCommand = editTimeCommand ?? new MvxAsyncCommand(() => ExecuteEditTime());

        public IMvxCommand LowerLimitAddDayCommand
            => lowerLimitAddDayCommand = lowerLimitAddDayCommand ?? new MvxCommand(ExecuteLowerLimitAddDay);

        /// <summary>
        /// Toggles through the LowerLimitEnabled setter, so the service update and both
        /// notifications happen.
        /// </summary>
        public IMvxCommand LowerLimitCheckCommand => lowerLimitCheckCommand = lowerLimitCheckCommand
                                        ?? new MvxCommand(() => LowerLimitEnabled = !LowerLimitEnabled);

        public IMvxCommand LowerLimitRemoveDayCommand
            => lowerLimitRemoveDayCommand = lowerLimitRemoveDayCommand ?? new MvxCommand(() => ExecuteLowerLimitRemoveDay());

        public IMvxCommand UpperLimitAddDayCommand
            => upperLimitAddDayCommand = upperLimitAddDayCommand ?? new MvxCommand(ExecuteUpperLimitAddDay);

        /// <summary>
        /// Toggles through UpperLimitEnabled for the same reason.
        /// </summary>
        public IMvxCommand UpperLimitCheckCommand => upperLimitCheckCommand = upperLimitCheckCommand
                                        ?? new MvxCommand(() => UpperLimitEnabled = !UpperLimitEnabled);

        public IMvxCommand UpperLimitRemoveDayCommand
            => upperLimitRemoveDayCommand = upperLimitRemoveDayCommand ?? new MvxCommand(() => ExecuteUpperLimitRemoveDay());

        private async Task ExecuteEditTime()
        {
            // Opens the time dialog preset to the current reset time, with the last-sync label and
            // an OK button, and hands the chosen value to OnDateEdited.
            OnDateEdited(await MessageDialog.AskTimeAsync(ResetLastSyncDateTime,
                        translationsService.GetLabel(DMA.Common.Enums.Label.SYNCLASTSYNCDATELABEL), translationsService.GetLabel(DMA.Common.Enums.Label.DRAWING_BUTTON_LABEL_OK)));
        }

        private void ExecuteLowerLimitAddDay()
        {
            // Moves the lower limit by one day through the service, then notifies. The remove
            // command calls the same method with -1.
            workOrderAdvancedFilterService.LowerLimitAddDays(1);
            RaisePropertyChanged(() => LowerLimitDays);
        }

        private void ExecuteLowerLimitRemoveDay()
        {
            workOrderAdvancedFilterService.LowerLimitAddDays(-1);
            RaisePropertyChanged(() => LowerLimitDays);
        }

        private void ExecuteUpperLimitAddDay()
        {
            // Same pattern for the upper limit, with +1 here and -1 in ExecuteUpperLimitRemoveDay.
            workOrderAdvancedFilterService.UpperLimitAddDays(1);
            RaisePropertyChanged(() => UpperLimitDays);
        }

        private void ExecuteUpperLimitRemoveDay()
        {
            workOrderAdvancedFilterService.UpperLimitAddDays(-1);
            RaisePropertyChanged(() => UpperLimitDays);
        }

        private void OnDateEdited(DateTime dt)
        {
            // A result equal to DateTime.MinValue changes nothing, neither the time nor the
            // settings flags.
            if (!dt.Equals(DateTime.MinValue))
            {
                // SpecifyKind relabels the value as UTC without shifting its clock time. For
                // example, 08:30 stays 08:30 but gets Kind Utc, and ResetLastSyncTime later
                // converts it to local time for display.
                dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc);
                ResetLastSyncDateTime = dt;

                // The asset, work order, work request, part and back-office inventory daily
                // complete-sync flags are cleared only when a time was actually chosen.
                settings.AssetDailyCompleteSyncDone = false;
                settings.WorkOrderDailyCompleteSyncDone = false;
                settings.WorkRequestDailyCompleteSyncDone = false;
                settings.PartDailyCompleteSyncDone = false;
                settings.BackOfficeInventoryDailyCompleteSyncDone = false;
            }
        }
    }
}
