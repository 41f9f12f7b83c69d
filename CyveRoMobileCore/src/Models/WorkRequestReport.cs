/*
 * Work request report model holding begin and downtime start dates, spent and downtime durations,
 * and attached files. Each date is a DateTimeOffset left out of SQLite and mirrored into UTC and
 * offset properties that JSON skips. Setting either date updates its own pair, and FromDB rebuilds
 * both dates after a database load. Durations are exposed in whole minutes, with any positive
 * value under a minute counted as one.
 */
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkRequestReport: AppWorkRequestReportMobile<WorkRequestReportMeter>, IWorkRequestSpentTimeModel, IBusinessEntity
    {
        /// <summary>
        /// The file list starts empty rather than null. Its property is excluded from both SQLite
        /// and JSON, so it exists only in memory.
        /// </summary>
        List<WRFile> _files = new List<WRFile>();

        DateTimeOffset _beginDate;
        DateTimeOffset _beginDowntimeDate;
        private bool _isForceBeginDate;
        private bool _isForceDowntimeBeginDate;
        private TimeSpan _beginDateOffset;
        private DateTime _beginDateUtc;
        private TimeSpan _beginDowntimeDateOffset;
        private DateTime _beginDowntimeDateUtc;

        public WorkRequestReport()
        {
        }

        #region ignored properties

        [Ignore]
        public override DateTimeOffset BeginDate
        {
            get => _beginDate;
            set
            {
                _beginDate = value;
                UpdateDbField();
            }
        }

        [Ignore]
        public override DateTimeOffset BeginDowntimeDate
        {
            get => _beginDowntimeDate;
            set
            {
                _beginDowntimeDate = value;
                UpdateDowntimeDbField();
            }
        }

        [Ignore]
        public override int DowntimeTime
        {
            get
            {
                // Positive downtime under 60 seconds counts as 1 minute, so a short stop never
                // reads as zero; anything else is truncated to whole minutes. For example, 45 s
                // gives 1, 0 s gives 0 and 125 s (2.08 minutes) gives 2.
                if (DowntimeTimeSpan.TotalSeconds > 0 && DowntimeTimeSpan.TotalSeconds < 60)
                {
                    return 1;
                }
                else
                {
                    return (int)DowntimeTimeSpan.TotalMinutes;
                }
            }
        }

        [Ignore]
        [JsonIgnore]
        public List<WRFile> Files { get => _files; set => _files = value; }

        public override int SpentTime
        {
            get
            {
                // Uses the same rule as DowntimeTime, applied to SpentTimeSpan: 30 s gives 1 and
                // 179 s gives 2.
                if (SpentTimeSpan.TotalSeconds > 0 && SpentTimeSpan.TotalSeconds < 60)
                {
                    return 1;
                }
                else
                {
                    return (int)SpentTimeSpan.TotalMinutes;
                }
            }

        }

        [JsonIgnore]
        public TimeSpan BeginDateOffset { get => _beginDateOffset; set => _beginDateOffset = value; }
        [JsonIgnore]
        public DateTime BeginDateUtc { get => _beginDateUtc; set => _beginDateUtc = value; }
        [JsonIgnore]
        public TimeSpan BeginDowntimeDateOffset { get => _beginDowntimeDateOffset; set => _beginDowntimeDateOffset = value; }
        [JsonIgnore]
        public DateTime BeginDowntimeDateUtc { get => _beginDowntimeDateUtc; set => _beginDowntimeDateUtc = value; }

        /// <summary>
        /// These flags are neither stored nor serialized, so a report loaded from the database or
        /// from JSON starts with both set to false.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public bool IsForceBeginDate { get => _isForceBeginDate; set => _isForceBeginDate = value; }

        [Ignore]
        [JsonIgnore]
        public bool IsForceDowntimeBeginDate { get => _isForceDowntimeBeginDate; set => _isForceDowntimeBeginDate = value; }

        #endregion ignored properties

        /// <summary>
        /// Call this after a row is read. It assigns the backing fields directly, bypassing the
        /// setters, so the loaded UTC and offset values stay as read. The begin date and the
        /// downtime date are each rebuilt from their own pair.
        /// </summary>
        public void FromDB(ICultureAndGlobalizationService cultureAndGlobalizationService)
        {

            _beginDate = cultureAndGlobalizationService.FromUtcAndOffset(BeginDateUtc, BeginDateOffset);
            _beginDowntimeDate = cultureAndGlobalizationService.FromUtcAndOffset(BeginDowntimeDateUtc, BeginDowntimeDateOffset);
        }

        /// <summary>
        /// Keeps BeginDateUtc and BeginDateOffset in step with BeginDate. UpdateDowntimeDbField
        /// does the same for the downtime date.
        /// </summary>
        private void UpdateDbField()
        {
            BeginDateUtc = BeginDate.UtcDateTime;
            BeginDateOffset = BeginDate.Offset;
        }

        private void UpdateDowntimeDbField()
        {
            BeginDowntimeDateUtc = BeginDowntimeDate.UtcDateTime;
            BeginDowntimeDateOffset = BeginDowntimeDate.Offset;
        }

        #region Explicit Implementations

        /// <summary>
        /// The explicit interface members forward to the base properties, so code using either
        /// interface reads and writes the same values as the class.
        /// </summary>
        TimeSpan IWorkRequestSpentTimeModel.SpentTimeSpan
        {
            get => base.SpentTimeSpan;
            set => base.SpentTimeSpan = value;
        }

        string IBusinessEntity.Id
        {
            get => base.Id;
            set => base.Id = value;
        }

        #endregion
    }
}
