/*
 * Work request report meter model whose LastUpdate is stored in SQLite as a UTC time plus an
 * offset and serialized to JSON as the DateTimeOffset itself. The setter keeps the two stored
 * values current, and FromDB must be called after a database read to restore LastUpdate from them.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using Newtonsoft.Json;
using SQLite;
using System;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkRequestReportMeter : WorkRequestReportMeterMobile, IBusinessEntity
    {
        private DateTimeOffset _lastUpdate;
        private TimeSpan _lastUpdateOffset;
        private DateTime _lastUpdateUtc;

        public WorkRequestReportMeter()
        {
        }

        [Ignore]
        public override DateTimeOffset LastUpdate
        {
            get => _lastUpdate;
            set
            {
                _lastUpdate = value;
                UpdateDbField();
            }
        }

        [JsonIgnore]
        public TimeSpan LastUpdateOffset { get => _lastUpdateOffset; set => _lastUpdateOffset = value; }
        [JsonIgnore]
        public DateTime LastUpdateUtc { get => _lastUpdateUtc; set => _lastUpdateUtc = value; }

        /// <summary>
        /// Sets the backing field without going through the setter, so the stored UTC and offset
        /// values are read but not rewritten. A default UTC time gives a default-based result
        /// rather than an error here.
        /// </summary>
        public void FromDB(Interfaces.ICultureAndGlobalizationService cultureAndGlobalizationService)
        {
            _lastUpdate = cultureAndGlobalizationService.FromUtcAndOffset(LastUpdateUtc, LastUpdateOffset);
        }

        /// <summary>
        /// For example, 14:30 at -05:00 becomes 19:30 UTC with a -5 hour offset.
        /// </summary>
        private void UpdateDbField()
        {
            LastUpdateUtc = LastUpdate.UtcDateTime;
            LastUpdateOffset = LastUpdate.Offset;
        }

        #region Explicit Implementations

        string IBusinessEntity.Id
        {
            get => base.Id;
            set => base.Id = value;
        }

        #endregion
    }
}
