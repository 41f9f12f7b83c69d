namespace DMA.Common.Models
{
    /// <summary>
    /// Meter of the asset of a work request, with its last reading.
    /// </summary>
    public class WorkRequestMeterMobile : MeterMobileAbstract
    {
        /// <summary>
        /// Identifier of the component the meter is read on.
        /// </summary>
        public string RefComponent { get; set; }
    }
}
