using System.Collections.Generic;
using DMA.Common.Errors;

namespace DMA.Common.Format
{
    /// <summary>
    /// Answer to a work order created on the device.
    /// </summary>
    public class AppWorkOrderResponseResult
    {
        /// <summary>
        /// Back-office id of the new work order.
        /// </summary>
        public string AppWorkOrderId { get; set; }

        /// <summary>
        /// Back-office code of the new work order.
        /// </summary>
        public string AppWorkOrderCode { get; set; }

        /// <summary>
        /// Reasons why the back office refused the item; empty when it took it.
        /// </summary>
        public List<GmPushObjectError> Errors { get; set; }
    }
}
