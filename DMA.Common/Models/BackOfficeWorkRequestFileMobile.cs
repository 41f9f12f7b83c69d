namespace DMA.Common.Models
{
    /// <summary>
    /// Document attached to a work request in the back office.
    /// </summary>
    public class BackOfficeWorkRequestFileMobile : DownloadedFileMobileAbstract
    {
        /// <summary>
        /// Identifier of the work request.
        /// </summary>
        public string RefWReq { get; set; }
    }
}
