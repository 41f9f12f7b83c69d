namespace DMA.Common.Models
{
    /// <summary>
    /// Meter line of a work report.
    /// </summary>
    public class AppWorkReportMeterMobile : MeterMobileAbstract
    {
        /// <summary>
        /// Identifier of the work report the meter line belongs to.
        /// </summary>
        public string RefWR { get; set; }

        /// <summary>
        /// Whether the technician entered a value.
        /// </summary>
        public bool IsEdited { get; set; }
    }
}
