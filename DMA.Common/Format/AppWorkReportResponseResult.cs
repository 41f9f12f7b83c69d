using System.Collections.Generic;
using DMA.Common.Errors;

namespace DMA.Common.Format
{
    /// <summary>
    /// Answer to the work report of a work order.
    /// </summary>
    public class AppWorkReportResponseResult
    {
        /// <summary>
        /// Id or code of the work order the report belongs to.
        /// </summary>
        public string RefWo { get; set; }

        /// <summary>
        /// Back-office id of the report, to which its files are sent.
        /// </summary>
        public string RefWr { get; set; }

        /// <summary>
        /// Reasons why the back office refused the item; empty when it took it.
        /// </summary>
        public List<GmPushObjectError> Errors { get; set; }
    }
}
