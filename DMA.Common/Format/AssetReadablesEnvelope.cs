using System.Collections.Generic;
using DMA.Common.Models;

namespace DMA.Common.Format
{
    /// <summary>
    /// Meter and measure readings sent together.
    /// </summary>
    public class AssetReadablesEnvelope
    {
        /// <summary>
        /// Meter readings.
        /// </summary>
        public List<AppMeterInputMobile> MeterInputs { get; set; }

        /// <summary>
        /// Measure readings.
        /// </summary>
        public List<AppMeasureInputMobile> MeasureInputs { get; set; }
    }
}
