using System;
using DMA.Common.Interfaces;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Reading of an asset measure entered on the device and kept until it is sent to the back office.
    /// </summary>
    public class AppMeasureInputMobile : IReadableInput
    {
        /// <summary>
        /// A reading is created on the device, so it gets its own identifier at once.
        /// </summary>
        public AppMeasureInputMobile()
        {
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Identifier of the reading; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the asset measure that was read.
        /// </summary>
        public string MeasureId { get; set; }

        /// <summary>
        /// Name of the measure, kept with the reading for display.
        /// </summary>
        public string MeasureName { get; set; }

        /// <summary>
        /// Date and time of the reading.
        /// </summary>
        public virtual DateTimeOffset InputDate { get; set; }

        /// <summary>
        /// Value read.
        /// </summary>
        public decimal Value { get; set; }
    }
}
