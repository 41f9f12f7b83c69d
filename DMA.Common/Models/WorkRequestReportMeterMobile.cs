namespace DMA.Common.Models
{
    /// <summary>
    /// Meter reading entered in the report of a work request.
    /// </summary>
    public class WorkRequestReportMeterMobile : MeterMobileAbstract
    {
        /// <summary>
        /// Identifier of the component the meter is read on.
        /// </summary>
        public string RefComponent { get; set; }

        /// <summary>
        /// True when the reading is a difference, not a running value.
        /// </summary>
        public bool IsDifferential { get; set; }

        /// <summary>
        /// True once the user has entered a reading.
        /// </summary>
        public bool IsEdited { get; set; }
    }
}
