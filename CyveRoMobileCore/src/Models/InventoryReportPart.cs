/*
 * Part line of an inventory report, linked by the indexed RefInventoryReport, with an optional
 * reading date. The date is held as a DateTimeOffset for JSON and as nullable UTC time and offset
 * columns for SQLite. The setter keeps the columns in step, and FromDB restores the date from
 * them, giving null when either column is null.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models.Inventory;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace CyveRo.Mobile.Core.Models
{
    // object belonging to the mobile app
    public class InventoryReportPart : InventoryReportPartMobile, IBusinessEntity
    {
        string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }

        private DateTimeOffset? readingDate;

        /// <summary>
        /// Not stored by SQLite. Until FromDB runs on a loaded row, this reads null even when the
        /// columns hold a value.
        /// </summary>
        [Ignore]
        public override DateTimeOffset? ReadingDate
        {
            get
            {
                return readingDate;
            }

            set
            {
                readingDate = value;
                UpdateReadingDate();
            }
        }

        /// <summary>
        /// Unlike RefBackOfficeInventory, this has no initializer, so a new instance starts with
        /// null here.
        /// </summary>
        [Indexed]
        public string RefInventoryReport { get; set; }

        [JsonIgnore]
        public TimeSpan? ReadingDateOffset { get; set; }

        [JsonIgnore]
        public DateTime? ReadingDateUtc { get; set; }

        /// <summary>
        /// Converts from UTC and container offset.
        /// </summary>
        /// <param name="cultureAndGlobalizationService">Culture and globalization service.</param>
        public void FromDB(ICultureAndGlobalizationService cultureAndGlobalizationService)
        {
            // Requires both columns. A row with only one of them set yields a null reading date
            // rather than a partial value.
            if (ReadingDateUtc.HasValue && ReadingDateOffset.HasValue)
                readingDate = cultureAndGlobalizationService.FromUtcAndOffset(ReadingDateUtc.Value, ReadingDateOffset.Value);
            else
                readingDate = null;
        }

        private void UpdateReadingDate()
        {
            if (ReadingDate.HasValue)
            {
                // For 14:30 at -05:00, this stores 19:30 UTC and -05:00, enough to rebuild the
                // same local time later.
                ReadingDateUtc = ReadingDate.Value.UtcDateTime;
                ReadingDateOffset = ReadingDate.Value.Offset;
            }
            else
            {
                // Clearing the date clears both columns, so FromDB will also yield null.
                ReadingDateUtc = null;
                ReadingDateOffset = null;
            }
        }
    }
}
