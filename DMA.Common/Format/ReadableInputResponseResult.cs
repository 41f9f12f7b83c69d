using System.Collections.Generic;
using DMA.Common.Errors;

namespace DMA.Common.Format
{
    /// <summary>
    /// Answer to meter and measure readings.
    /// </summary>
    public class ReadableInputResponseResult
    {
        /// <summary>
        /// Meters whose readings the back office recorded.
        /// </summary>
        public List<string> SuccessfullInputsMeters { get; set; }

        /// <summary>
        /// Measures whose readings the back office recorded.
        /// </summary>
        public List<string> SuccessfullInputsMeasures { get; set; }

        /// <summary>
        /// Reasons of the refused meter readings.
        /// </summary>
        public List<GmPushObjectError> FailedInputMeters { get; set; }

        /// <summary>
        /// Reasons of the refused measure readings.
        /// </summary>
        public List<GmPushObjectError> FailedInputMeasures { get; set; }
    }
}
