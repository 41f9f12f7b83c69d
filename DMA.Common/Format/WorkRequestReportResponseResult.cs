using System.Collections.Generic;
using DMA.Common.Errors;

namespace DMA.Common.Format
{
    /// <summary>
    /// Answer to a work request report.
    /// </summary>
    public class WorkRequestReportResponseResult
    {
        /// <summary>
        /// Reasons why the back office refused the item; empty when it took it.
        /// </summary>
        public List<GmPushObjectError> Errors { get; set; }
    }
}
