using System.Collections.Generic;
using DMA.Common.Errors;

namespace DMA.Common.Format
{
    /// <summary>
    /// Answer to a part movement.
    /// </summary>
    public class AppMovementResponseResult
    {
        /// <summary>
        /// True when the back office recorded the movement.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// Quantity the back office moved.
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// Reasons why the back office refused the item; empty when it took it.
        /// </summary>
        public List<GmPushObjectError> Errors { get; set; }
    }
}
