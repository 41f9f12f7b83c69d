using System.Collections.Generic;
using DMA.Common.Errors;

namespace DMA.Common.Format
{
    /// <summary>
    /// Answer to the conversion of a work request into a work order.
    /// </summary>
    public class WorkRequestToWorkOrderResponseResult
    {
        /// <summary>
        /// True when the work order was created.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// Code of the new work order.
        /// </summary>
        public string WorkOrderCode { get; set; }

        /// <summary>
        /// Title of the new work order.
        /// </summary>
        public string WorkOrderTitle { get; set; }

        /// <summary>
        /// Reasons why the back office refused the item; empty when it took it.
        /// </summary>
        public List<GmPushObjectError> Errors { get; set; }
    }
}
