namespace DMA.Common.Models
{
    /// <summary>
    /// Meter line of a work order from the back office.
    /// </summary>
    public class BackOfficeWorkOrderMeterMobile : MeterMobileAbstract
    {
        /// <summary>
        /// Identifier of the work order the meter line belongs to.
        /// </summary>
        public string RefWO { get; set; }
    }
}
