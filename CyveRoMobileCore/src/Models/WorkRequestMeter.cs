/*
 * Meter model whose LastUpdate is kept in two forms. SQLite skips the DateTimeOffset and stores
 * the UTC time and offset columns, while JSON carries the DateTimeOffset and skips those columns.
 * Setting LastUpdate refreshes both columns, and FromDB must run after a database read to rebuild
 * LastUpdate.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using Newtonsoft.Json;
using SQLite;
using System;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkRequestMeter : WorkRequestMeterMobile, IBusinessEntity
    {
        private DateTimeOffset _lastUpdate;
        private TimeSpan _lastUpdateOffset;
        private DateTime _lastUpdateUtc;


        public WorkRequestMeter() { }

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
        /// Writes the backing field directly instead of using the setter, so the UTC and offset
        /// values just loaded are not recomputed. The service call combines them back into one
        /// DateTimeOffset.
        /// </summary>
        public void FromDB(Interfaces.ICultureAndGlobalizationService cultureAndGlobalizationService)
        {
            _lastUpdate = cultureAndGlobalizationService.FromUtcAndOffset(LastUpdateUtc, LastUpdateOffset);
        }

        /// <summary>
        /// For example, 10:00 at +02:00 is stored as 08:00 UTC with a two-hour offset.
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
