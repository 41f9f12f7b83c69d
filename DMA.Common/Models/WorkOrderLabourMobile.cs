using System;

namespace DMA.Common.Models
{
    /// <summary>
    /// Labour line of a work order.
    /// </summary>
    public class WorkOrderLabourMobile
    {
        /// <summary>
        /// Identifier of the line.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the technician.
        /// </summary>
        public string TechnicianId { get; set; }

        /// <summary>
        /// Identifier of the labour category.
        /// </summary>
        public string CategoryId { get; set; }

        /// <summary>
        /// Start of the labour.
        /// </summary>
        public DateTimeOffset BeginDateTime { get; set; }

        /// <summary>
        /// True when the labour is done.
        /// </summary>
        public bool IsAchieved { get; set; }
    }
}
