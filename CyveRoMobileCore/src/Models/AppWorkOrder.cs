/*
 * Extends the shared mobile work order with local storage for its five dates and with minute-based
 * time totals. Each date is held as a DateTimeOffset in a private field that SQLite-net skips.
 * Each setter copies the value into a UTC DateTime plus a TimeSpan offset, and those pairs are the
 * stored columns. After a row is read, FromDB rebuilds the five fields from the pairs through the
 * globalization service; until then the date getters return default(DateTimeOffset). Downtime and
 * spent time are kept as TimeSpans and handed to the base class as whole minutes.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Models
{
    public class AppWorkOrder : AppWorkOrderMobile<AppWOPart, AppWOTechnician>, IWorkOrderSpentTimeModel, IBusinessEntity
    {
        /// <summary>
        /// Backing fields for the date properties below; FromDB writes them directly, so loading
        /// does not rerun the Update methods.
        /// </summary>
        private DateTimeOffset beginDate;

        private DateTimeOffset beginDowntimeDate;

        private DateTimeOffset creationDate;

        private DateTimeOffset dueStartDate;

        private DateTimeOffset endDate;

        private bool isForceBeginDate;

        private bool isForceBeginDowntimeDate;

        /// <summary>
        /// [Ignore] keeps this out of the SQLite table; the setter stores the value, then refreshes
        /// BeginDateUtc and BeginDateOffset, and the other four dates follow the same pattern.
        /// </summary>
        [Ignore]
        public override DateTimeOffset BeginDate
        {
            get { return beginDate; }
            set
            {
                beginDate = value;
                UpdateBeginDate();
            }
        }

        [Ignore]
        public override DateTimeOffset BeginDowntimeDate
        {
            get { return beginDowntimeDate; }
            set
            {
                beginDowntimeDate = value;
                UpdateBeginDowntimeDate();
            }
        }

        [Ignore]
        public override DateTimeOffset CreationDate
        {
            get { return creationDate; }
            set
            {
                creationDate = value;
                UpdateCreationDate();
            }
        }

        /// <summary>
        /// Whole minutes of downtime: a positive span under 60 seconds counts as 1 and anything
        /// else is truncated, so 30 s gives 1, 90 s gives 1, 150 s gives 2, and zero or a negative
        /// span under a minute gives 0.
        /// </summary>
        public override int DowntimeTime
        {
            get
            {
                if (DowntimeTimeSpan.TotalSeconds > 0 && DowntimeTimeSpan.TotalSeconds < 60) return 1;
                return (int)DowntimeTimeSpan.TotalMinutes;
            }
        }

        /// <summary>
        /// Excluded from JSON; DowntimeTime derives its minute count from it.
        /// </summary>
        [JsonIgnore]
        public TimeSpan DowntimeTimeSpan
        {
            get;
            set;
        }

        [Ignore]
        public override DateTimeOffset DueStartDate
        {
            get { return dueStartDate; }
            set
            {
                dueStartDate = value;
                UpdateDueStartDate();
            }
        }

        [Ignore]
        public override DateTimeOffset EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                UpdateEndDate();
            }
        }

        [JsonIgnore]
        public bool IsForceBeginDate
        {
            get { return isForceBeginDate; }
            set { isForceBeginDate = value; }
        }

        [JsonIgnore]
        public bool IsForceBeginDowntimeDate
        {
            get { return isForceBeginDowntimeDate; }
            set { isForceBeginDowntimeDate = value; }
        }

        /// <summary>
        /// Stored halves of each date, kept out of JSON; assigning them directly does not change
        /// the matching date property, which only FromDB reads back from them.
        /// </summary>
        [JsonIgnore]
        public TimeSpan BeginDateOffset
        {
            get;
            set;
        }

        [JsonIgnore]
        public DateTime BeginDateUtc
        {
            get;
            set;
        }

        [JsonIgnore]
        public TimeSpan BeginDowntimeDateOffset
        {
            get;
            set;
        }

        [JsonIgnore]
        public DateTime BeginDowntimeDateUtc
        {
            get;
            set;
        }

        [JsonIgnore]
        public TimeSpan CreationDateOffset
        {
            get;
            set;
        }

        [JsonIgnore]
        public DateTime CreationDateUtc
        {
            get;
            set;
        }

        [JsonIgnore]
        public TimeSpan DueStartDateOffset
        {
            get;
            set;
        }

        [JsonIgnore]
        public DateTime DueStartDateUtc
        {
            get;
            set;
        }

        [JsonIgnore]
        public TimeSpan EndDateOffset
        {
            get;
            set;
        }

        [JsonIgnore]
        public DateTime EndDateUtc
        {
            get;
            set;
        }

        /// <summary>
        /// Call after loading a row: rebuilds all five dates with FromUtcAndOffset, assigning
        /// fields rather than properties so the stored pairs stay exactly as read.
        /// </summary>
        public void FromDB(ICultureAndGlobalizationService cultureAndGlobalizationService)
        {
            beginDate = cultureAndGlobalizationService.FromUtcAndOffset(BeginDateUtc, BeginDateOffset);
            creationDate = cultureAndGlobalizationService.FromUtcAndOffset(CreationDateUtc, CreationDateOffset);
            endDate = cultureAndGlobalizationService.FromUtcAndOffset(EndDateUtc, EndDateOffset);
            dueStartDate = cultureAndGlobalizationService.FromUtcAndOffset(DueStartDateUtc, DueStartDateOffset);
            beginDowntimeDate = cultureAndGlobalizationService.FromUtcAndOffset(BeginDowntimeDateUtc, BeginDowntimeDateOffset);
        }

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

        private void UpdateCreationDate()
        {
            CreationDateUtc = CreationDate.UtcDateTime;
            CreationDateOffset = CreationDate.Offset;
        }

        private void UpdateDueStartDate()
        {
            DueStartDateUtc = DueStartDate.UtcDateTime;
            DueStartDateOffset = DueStartDate.Offset;
        }

        private void UpdateEndDate()
        {
            EndDateUtc = EndDate.UtcDateTime;
            EndDateOffset = EndDate.Offset;
        }

        [JsonIgnore]
        public bool? OldSyncWanted
        {
            get;
            set;
        }

        /// <summary>
        /// Same rounding as DowntimeTime, applied to SpentTimeSpan.
        /// </summary>
        public override int SpentTime
        {
            get
            {
                if (SpentTimeSpan.TotalSeconds > 0 && SpentTimeSpan.TotalSeconds < 60) return 1;
                return (int)SpentTimeSpan.TotalMinutes;
            }
        }

        [JsonIgnore]
        public TimeSpan SpentTimeSpan
        {
            get;
            set;
        }

        /// <summary>
        /// Stored but excluded from JSON, like the sync flags below; starts empty rather than null.
        /// </summary>
        [JsonIgnore]
        public string BackOfficeId { get; set; } = string.Empty;

        /// <summary>
        /// No [JsonIgnore], so it is serialized as well as stored, as is WOClosure.
        /// </summary>
        public string ComponentCodeName { get; set; } = string.Empty;

        [JsonIgnore]
        public bool HasSyncError { get; set; } = false;

        [JsonIgnore]
        public bool IsSended { get; set; } = false;

        /// <summary>
        /// Neither stored nor serialized; starts as an empty list so callers can add to it without
        /// a null check.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public List<AppWOFile> Photos { get; set; } = new List<AppWOFile>();

        [JsonIgnore]
        public bool SyncWanted { get; set; } = false;

        public bool WOClosure { get; set; } = false;
    }
}
