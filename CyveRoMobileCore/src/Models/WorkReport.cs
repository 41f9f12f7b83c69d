/*
 * Work report entity that keeps its begin date and its downtime begin date in two forms. The
 * DateTimeOffset values are serialized to JSON but not stored, and their UTC-plus-offset pairs are
 * stored in SQLite but not serialized. Each setter refreshes its pair, and FromDB must run after a
 * load to rebuild the dates. Spent and downtime minutes are derived from their time spans, and
 * explicit interface members forward the spent-time model and Id to inherited members.
 */
using System;
using System.Collections.Generic;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkReport : AppWorkReportMobile<WRJobTask, WRJobTaskTask, WRMeter, WRNewPart, WRPart, WRNewTechnician
        , WRTechnician, WRTask>, IWorkOrderSpentTimeModel, IBusinessEntity
    {
        private DateTimeOffset beginDate;

        private DateTimeOffset beginDowntimeDate;

        private bool isForceBeginDate;

        private bool isForceDowntimeBeginDate;

        [Ignore]
        public override DateTimeOffset BeginDate
        {
            get => beginDate; set
            {
                beginDate = value;
                UpdateBeginDate();
            }
        }

        [Ignore]
        public override DateTimeOffset BeginDowntimeDate
        {
            get => beginDowntimeDate; set
            {
                beginDowntimeDate = value;
                UpdateBeginDowntimeDate();
            }
        }

        /// <summary>
        /// Rounds a positive span under one minute up to 1, so a short downtime still counts.
        /// Otherwise whole minutes are truncated: 30 s gives 1, 90 s gives 1, 150 s gives 2 and
        /// zero gives 0.
        /// </summary>
        public override int DowntimeTime
        {
            get
            {
                if (DowntimeTimeSpan.TotalSeconds > 0 && DowntimeTimeSpan.TotalSeconds < 60)
                    return 1;

                return (int)DowntimeTimeSpan.TotalMinutes;
            }
        }

        /// <summary>
        /// Applies the same rule as DowntimeTime to SpentTimeSpan; a negative span is truncated
        /// toward zero, so -90 s gives -1.
        /// </summary>
        public override int SpentTime
        {
            get
            {
                if (SpentTimeSpan.TotalSeconds > 0 && SpentTimeSpan.TotalSeconds < 60)
                    return 1;

                return (int)SpentTimeSpan.TotalMinutes;
            }
        }

        [JsonIgnore]
        public TimeSpan BeginDateOffset { get; set; }

        [JsonIgnore]
        public DateTime BeginDateUtc { get; set; }

        [JsonIgnore]
        public TimeSpan BeginDowntimeDateOffset { get; set; }

        [JsonIgnore]
        public DateTime BeginDowntimeDateUtc { get; set; }

        /// <summary>
        /// The force flags are stored locally but left out of JSON.
        /// </summary>
        [JsonIgnore]
        public bool IsForceBeginDate
        {
            get => isForceBeginDate; set => isForceBeginDate = value;
        }

        [JsonIgnore]
        public bool IsForceDowntimeBeginDate
        {
            get => isForceDowntimeBeginDate; set => isForceDowntimeBeginDate = value;
        }

        #region PUBLIC METHODS
        /// <summary>
        /// Sets the backing fields rather than the properties, so rebuilding the dates leaves the
        /// stored pairs untouched.
        /// </summary>
        public void FromDB(ICultureAndGlobalizationService cultureAndGlobalizationService)
        {
            this.beginDate = cultureAndGlobalizationService.FromUtcAndOffset(BeginDateUtc, BeginDateOffset);
            this.beginDowntimeDate = cultureAndGlobalizationService.FromUtcAndOffset(BeginDowntimeDateUtc, BeginDowntimeDateOffset);
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// For a begin date of 09:15 at +01:00 this stores 08:15 UTC and an offset of one hour.
        /// </summary>
        private void UpdateBeginDate()
        {
            BeginDateUtc = BeginDate.UtcDateTime;
            BeginDateOffset = BeginDate.Offset;
        }

        private void UpdateBeginDowntimeDate()
        {
            BeginDowntimeDateUtc = BeginDowntimeDate.UtcDateTime;
            BeginDowntimeDateOffset = BeginDowntimeDate.Offset;
        }
        #endregion

        /// <summary>
        /// Held only in memory, because it is ignored by both SQLite and JSON, and initialized
        /// empty.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public List<WRFile> Files
        {
            get;
            set;
        } = new List<WRFile>();

        /// <summary>
        /// These explicit members forward the spent-time model interface to the inherited Code,
        /// OldSyncWanted, SpentTimeSpan and SyncWanted.
        /// </summary>
        string IWorkOrderSpentTimeModel.Code { get => base.Code; set => base.Code = value; }

        bool? IWorkOrderSpentTimeModel.OldSyncWanted { get => base.OldSyncWanted; set => base.OldSyncWanted = value; }

        TimeSpan IWorkOrderSpentTimeModel.SpentTimeSpan { get => base.SpentTimeSpan; set => base.SpentTimeSpan = value; }

        bool IWorkOrderSpentTimeModel.SyncWanted { get => base.SyncWanted; set => base.SyncWanted = value; }

        string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }
    }
}
