using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// The work-order sync window and the daily reset time of the last sync. The values are read
    /// from the settings by Init (and on creation), edited here, and written back by Save. A day
    /// count is never below zero: the lower bound lies that many days before today, the upper
    /// bound that many days after it.
    /// </summary>
    public class WorkOrderAdvancedFilterService : IWorkOrderAdvancedFilterService
    {
        private readonly IMainSettings settings;

        public WorkOrderAdvancedFilterService(IMainSettings settings)
        {
            this.settings = settings;
            Init();
        }

        public bool AnyAdvancedFilterEnabled => SyncLowerLimitEnabled || SyncUpperLimitEnabled;

        public DateTime ResetLastSyncTime { get; set; }

        public int? SyncLowerLimitDays { get; private set; }

        public bool SyncLowerLimitEnabled { get; set; }

        public int? SyncUpperLimitDays { get; private set; }

        public bool SyncUpperLimitEnabled { get; set; }

        /// <summary>
        /// Start of the day that lies SyncLowerLimitDays before today, local time.
        /// </summary>
        public DateTime? GetSyncLowerLimitDate()
        {
            if (!SyncLowerLimitEnabled || !SyncLowerLimitDays.HasValue)
                return null;

            return DateTime.Today.AddDays(-SyncLowerLimitDays.Value);
        }

        /// <summary>
        /// End of the day that lies SyncUpperLimitDays after today, local time.
        /// </summary>
        public DateTime? GetSyncUpperLimitDate()
        {
            if (!SyncUpperLimitEnabled || !SyncUpperLimitDays.HasValue)
                return null;

            return DateTime.Today.AddDays(SyncUpperLimitDays.Value + 1).AddTicks(-1);
        }

        /// <summary>
        /// Drops the changes not saved.
        /// </summary>
        public void Init()
        {
            ResetLastSyncTime = settings.ResetLastSyncTime;
            SyncLowerLimitDays = settings.WorkOrderAdvancedFilterGeneralLowerLimitDays;
            SyncLowerLimitEnabled = settings.WorkOrderAdvancedFilterGeneralLowerLimitEnabled;
            SyncUpperLimitDays = settings.WorkOrderAdvancedFilterGeneralUpperLimitDays;
            SyncUpperLimitEnabled = settings.WorkOrderAdvancedFilterGeneralUpperLimitEnabled;
        }

        /// <summary>
        /// A missing day count counts as zero.
        /// </summary>
        public void LowerLimitAddDays(int days)
        {
            LowerLimitSetDays((SyncLowerLimitDays ?? 0) + days);
        }

        public void LowerLimitSetDays(int? days)
        {
            SyncLowerLimitDays = NotNegative(days);
        }

        public void Save()
        {
            settings.ResetLastSyncTime = ResetLastSyncTime;
            settings.WorkOrderAdvancedFilterGeneralLowerLimitDays = SyncLowerLimitDays;
            settings.WorkOrderAdvancedFilterGeneralLowerLimitEnabled = SyncLowerLimitEnabled;
            settings.WorkOrderAdvancedFilterGeneralUpperLimitDays = SyncUpperLimitDays;
            settings.WorkOrderAdvancedFilterGeneralUpperLimitEnabled = SyncUpperLimitEnabled;
        }

        public void UpperLimitAddDays(int days)
        {
            UpperLimitSetDays((SyncUpperLimitDays ?? 0) + days);
        }

        public void UpperLimitSetDays(int? days)
        {
            SyncUpperLimitDays = NotNegative(days);
        }

        private static int? NotNegative(int? days)
        {
            return days.HasValue ? Math.Max(0, days.Value) : days;
        }
    }
}
