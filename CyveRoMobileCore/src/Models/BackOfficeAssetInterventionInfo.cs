/*
 * Summary of an asset's interventions, kept as one SQLite row per asset. It holds three optional
 * dates: the last work order end, the next work order, and the last sync. Each is an unstored
 * DateTimeOffset field mirrored into a nullable UTC DateTime and offset pair that SQLite does
 * store. Every setter refreshes its pair. After a row is read, FromDB must be called to rebuild
 * the three fields, which until then read as null. The pairs are excluded from JSON.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using Newtonsoft.Json;
using SQLite;
using System;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSAssetInterventionInfo")]
    public class BackOfficeAssetInterventionInfo : DMA.Common.Models.BackOfficeAssetInterventionInfo, IBusinessEntity
    {
        private DateTimeOffset? lastWorkOrderEndDate;

        private DateTimeOffset? nextWorkOrderDate;

        private DateTimeOffset? lastSyncDate;

        /// <summary>
        /// [Unique] lets SQLite reject a second row with the same AssetId.
        /// </summary>
        [Unique]
        public string AssetId { get; set; }

        /// <summary>
        /// Defined here rather than overridden, unlike the two work-order dates; it follows the
        /// same field-and-pair storage.
        /// </summary>
        [Ignore]
        public DateTimeOffset? LastSyncDate
        {
            get { return lastSyncDate; }
            set
            {
                lastSyncDate = value;
                UpdateLastSyncDate();
            }
        }

        [JsonIgnore]
        public TimeSpan? LastSyncDateOffset
        {
            get;
            set;
        }

        [JsonIgnore]
        public DateTime? LastSyncDateUtc
        {
            get;
            set;
        }

        [Ignore]
        public override DateTimeOffset? LastWorkOrderEndDate
        {
            get { return lastWorkOrderEndDate; }
            set
            {
                lastWorkOrderEndDate = value;
                UpdateLastWorkOrderEndDate();
            }
        }

        [JsonIgnore]
        public TimeSpan? LastWorkOrderEndDateOffset
        {
            get;
            set;
        }

        [JsonIgnore]
        public DateTime? LastWorkOrderEndDateUtc
        {
            get;
            set;
        }

        [Ignore]
        public override DateTimeOffset? NextWorkOrderDate
        {
            get { return nextWorkOrderDate; }
            set
            {
                nextWorkOrderDate = value;
                UpdateNextWorkOrderDate();
            }
        }

        [JsonIgnore]
        public TimeSpan? NextWorkOrderDateOffset
        {
            get;
            set;
        }

        [JsonIgnore]
        public DateTime? NextWorkOrderDateUtc
        {
            get;
            set;
        }

        /// <summary>
        /// Primary key; each new instance gets a fresh GUID string, which is overwritten when a row
        /// is loaded or a value is assigned.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; } = Guid.NewGuid().ToString();

        /// <summary>
        /// Each date is rebuilt on its own and needs both its UTC value and its offset; a
        /// half-missing pair yields null for that date alone.
        /// </summary>
        public void FromDB(ICultureAndGlobalizationService cultureAndGlobalizationService)
        {
            if (LastWorkOrderEndDateUtc.HasValue && LastWorkOrderEndDateOffset.HasValue)
            {
                lastWorkOrderEndDate = cultureAndGlobalizationService.FromUtcAndOffset(LastWorkOrderEndDateUtc.Value, LastWorkOrderEndDateOffset.Value);
            }
            else
            {
                lastWorkOrderEndDate = null;
            }

            if (NextWorkOrderDateUtc.HasValue && NextWorkOrderDateOffset.HasValue)
            {
                nextWorkOrderDate = cultureAndGlobalizationService.FromUtcAndOffset(NextWorkOrderDateUtc.Value, NextWorkOrderDateOffset.Value);
            }
            else
            {
                nextWorkOrderDate = null;
            }

            if (LastSyncDateUtc.HasValue && LastSyncDateOffset.HasValue)
            {
                lastSyncDate = cultureAndGlobalizationService.FromUtcAndOffset(LastSyncDateUtc.Value, LastSyncDateOffset.Value);
            }
            else
            {
                lastSyncDate = null;
            }
        }

        /// <summary>
        /// The null-conditional operator sets both halves to null when the date is null, keeping
        /// each pair complete or empty.
        /// </summary>
        private void UpdateLastSyncDate()
        {
            LastSyncDateUtc = lastSyncDate?.UtcDateTime;
            LastSyncDateOffset = lastSyncDate?.Offset;
        }

        private void UpdateLastWorkOrderEndDate()
        {
            LastWorkOrderEndDateUtc = lastWorkOrderEndDate?.UtcDateTime;
            LastWorkOrderEndDateOffset = lastWorkOrderEndDate?.Offset;
        }

        private void UpdateNextWorkOrderDate()
        {
            NextWorkOrderDateUtc = nextWorkOrderDate?.UtcDateTime;
            NextWorkOrderDateOffset = nextWorkOrderDate?.Offset;
        }
    }
}
