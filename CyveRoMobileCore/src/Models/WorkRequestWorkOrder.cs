/*
 * Link between a work request and a work order that adds two display-only fields and a due start
 * date. The date is left out of SQLite and kept in UTC and offset properties that JSON skips. The
 * setter refreshes that pair, and FromDB rebuilds the date after a database read.
 */
using DMA.Common.Models;
using Newtonsoft.Json;
using SQLite;
using System;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkRequestWorkOrder : BackOfficeWorkRequestWorkOrder
    {
        DateTimeOffset _workOrderDueStartDate;
        bool _shouldBeNavigable;
        string _stateValue;
        private TimeSpan _workOrderDueStartDateOffset;
        private DateTime _workOrderDueStartDateUtc;

        public WorkRequestWorkOrder() { }

        #region new properties

        /// <summary>
        /// ShouldBeNavigable and StateValue are neither stored nor serialized. They hold only
        /// values set in memory and return to their defaults on every load.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public bool ShouldBeNavigable { get => _shouldBeNavigable; set => _shouldBeNavigable = value; }

        [Ignore]
        [JsonIgnore]
        public string StateValue { get => _stateValue; set => _stateValue = value; }

        #endregion new properties

        #region ignored properties
        [Ignore]
        public override DateTimeOffset WorkOrderDueStartDate
        {
            get => _workOrderDueStartDate;
            // Each assignment also rewrites WorkOrderDueStartDateUtc and
            // WorkOrderDueStartDateOffset, so the stored columns always match the last value set.
            set
            {
                _workOrderDueStartDate = value;
                UpdateInterventionDateDbField();
            }
        }
        [JsonIgnore]
        public TimeSpan WorkOrderDueStartDateOffset { get => _workOrderDueStartDateOffset; set => _workOrderDueStartDateOffset = value; }
        [JsonIgnore]
        public DateTime WorkOrderDueStartDateUtc { get => _workOrderDueStartDateUtc; set => _workOrderDueStartDateUtc = value; }

        #endregion ignored properties
        /// <summary>
        /// Assigns the backing field directly, so loading does not trigger
        /// UpdateInterventionDateDbField and the columns keep the values read from the row.
        /// </summary>
        public void FromDB(Interfaces.ICultureAndGlobalizationService cultureAndGlobalizationService)
        {
            _workOrderDueStartDate = cultureAndGlobalizationService.FromUtcAndOffset(WorkOrderDueStartDateUtc, WorkOrderDueStartDateOffset);
        }

        /// <summary>
        /// For example, 09:00 at +01:00 is stored as 08:00 UTC with a one-hour offset.
        /// </summary>
        private void UpdateInterventionDateDbField()
        {
            WorkOrderDueStartDateUtc = WorkOrderDueStartDate.UtcDateTime;
            WorkOrderDueStartDateOffset = WorkOrderDueStartDate.Offset;
        }
    }
}
