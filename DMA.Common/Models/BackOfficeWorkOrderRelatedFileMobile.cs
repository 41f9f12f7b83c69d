using DMA.Common.Enums;

namespace DMA.Common.Models
{
    /// <summary>
    /// Document of a record related to a work order (asset, work request, preventive plan, parent work order).
    /// </summary>
    public class BackOfficeWorkOrderRelatedFileMobile : DownloadedFileMobileAbstract
    {
        /// <summary>
        /// Identifier of the work order.
        /// </summary>
        public string RefWO { get; set; }

        /// <summary>
        /// Kind of record the document comes from.
        /// </summary>
        public WorkOrderRelatedFileType FileType { get; set; }
    }
}
