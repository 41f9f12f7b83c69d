using DMA.Common.Enums;

namespace DMA.Common.Models
{
    /// <summary>
    /// Priority of a work order or work request.
    /// </summary>
    public class WorkOrderPriorityMobile : BaseMobile
    {
        /// <summary>
        /// True when the priority is archived.
        /// </summary>
        public bool Archived { get; set; }

        /// <summary>
        /// Rank of the priority; lists are sorted on it.
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// Colour shown for the priority.
        /// </summary>
        public WorkPriorityColor PriorityColor { get; set; }
    }
}
