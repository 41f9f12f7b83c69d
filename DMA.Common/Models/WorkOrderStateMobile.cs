namespace DMA.Common.Models
{
    /// <summary>
    /// State of a work order.
    /// </summary>
    public class WorkOrderStateMobile : BaseMobile
    {
        /// <summary>
        /// True when the state is archived.
        /// </summary>
        public bool IsArchived { get; set; }

        /// <summary>
        /// Identifier of the equivalent work state.
        /// </summary>
        public string WorkStateEquivalence { get; set; }
    }
}
