namespace DMA.Common.Models
{
    /// <summary>
    /// Outcome of the conversion of a work request into a work order.
    /// </summary>
    public class WRToWOMobile
    {
        /// <summary>
        /// True when the work order was created.
        /// </summary>
        public bool ConversionOk { get; set; }

        /// <summary>
        /// Code of the work order created.
        /// </summary>
        public string RefWo { get; set; }
    }
}
