using System;

namespace DMA.Common.Models
{
    /// <summary>
    /// Meter reading attached to a work order, work report or work request.
    /// </summary>
    public abstract class MeterMobileAbstract
    {
        /// <summary>
        /// Identifier of the line.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the asset.
        /// </summary>
        public string RefAsset { get; set; }

        /// <summary>
        /// Identifier of the meter.
        /// </summary>
        public string RefMeter { get; set; }

        /// <summary>
        /// Name of the meter.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Reading.
        /// </summary>
        public decimal Value { get; set; }

        /// <summary>
        /// Running total of the meter.
        /// </summary>
        public decimal TotalValue { get; set; }

        /// <summary>
        /// Value at which the meter rolls over, if any.
        /// </summary>
        public long? Threshold { get; set; }

        /// <summary>
        /// True when readings must not go down.
        /// </summary>
        public bool IsAscending { get; set; }

        /// <summary>
        /// Date of the reading.
        /// </summary>
        public virtual DateTimeOffset LastUpdate { get; set; }
    }
}
