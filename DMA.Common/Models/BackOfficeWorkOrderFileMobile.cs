namespace DMA.Common.Models
{
    /// <summary>
    /// Document attached to a work order in the back office.
    /// </summary>
    public class BackOfficeWorkOrderFileMobile : DownloadedFileMobileAbstract
    {
        /// <summary>
        /// Identifier of the work order.
        /// </summary>
        public string RefWO { get; set; }
    }
}
