namespace DMA.Common.Models
{
    /// <summary>
    /// Document attached to a job of a work order.
    /// </summary>
    public class BackOfficeWorkOrderJobTaskFileMobile : BackOfficeWorkOrderJobTaskFileMobileAbstract
    {
        /// <summary>
        /// Identifier of the work order.
        /// </summary>
        public string RefWO { get; set; }
    }
}
