namespace DMA.Common.Models
{
    /// <summary>
    /// Document attached to a job of a work order.
    /// </summary>
    public abstract class BackOfficeWorkOrderJobTaskFileMobileAbstract : DownloadedFileMobileAbstract
    {
        /// <summary>
        /// Identifier of the job.
        /// </summary>
        public string RefJobTask { get; set; }
    }
}
