namespace DMA.Common.Models
{
    /// <summary>
    /// Signature attached to a work order in the back office.
    /// </summary>
    public class BackOfficeWorkOrderSignatureMobile : DownloadedFileMobileAbstract
    {
        /// <summary>
        /// Identifier of the work order.
        /// </summary>
        public string RefWO { get; set; }
    }
}
