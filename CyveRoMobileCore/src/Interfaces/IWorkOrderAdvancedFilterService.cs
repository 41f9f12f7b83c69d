/*
 * Declares a date-range filter for work-order sync. The lower and upper limits each have an
 * enabled flag, an optional day count, an add and a set operation and a computed date, and the
 * service also has Init and Save.
 */
using System;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IWorkOrderAdvancedFilterService
    {
        bool AnyAdvancedFilterEnabled { get; }
        DateTime ResetLastSyncTime { get; set; }
        int? SyncLowerLimitDays { get; }
        bool SyncLowerLimitEnabled { get; set; }
        int? SyncUpperLimitDays { get; }
        bool SyncUpperLimitEnabled { get; set; }

        /// <summary>
        /// Both date getters return nullable values, so callers must handle null.
        /// </summary>
        DateTime? GetSyncLowerLimitDate();
        DateTime? GetSyncUpperLimitDate();
        void Init();
        void LowerLimitAddDays(int days);
        void LowerLimitSetDays(int? days);
        void Save();
        void UpperLimitAddDays(int days);
        void UpperLimitSetDays(int? days);
    }
}
