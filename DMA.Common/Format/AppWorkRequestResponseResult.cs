using System.Collections.Generic;
using DMA.Common.Errors;

namespace DMA.Common.Format
{
    /// <summary>
    /// Answer to a work request created on the device.
    /// </summary>
    public class AppWorkRequestResponseResult
    {
        /// <summary>
        /// Back-office id of the new work request.
        /// </summary>
        public string AppWorkRequestId { get; set; }

        /// <summary>
        /// Back-office code of the new work request.
        /// </summary>
        public string AppWorkRequestCode { get; set; }

        /// <summary>
        /// Reasons why the back office refused the item; empty when it took it.
        /// </summary>
        public List<GmPushObjectError> Errors { get; set; }
    }
}
