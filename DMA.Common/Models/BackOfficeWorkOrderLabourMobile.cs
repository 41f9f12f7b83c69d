namespace DMA.Common.Models
{
    /// <summary>
    /// Labour line of a work order from the back office: planned and recorded intervention times.
    /// </summary>
    public class BackOfficeWorkOrderLabourMobile : WorkOrderLabourMobile
    {
        /// <summary>
        /// Intervention time planned.
        /// </summary>
        public decimal DueInterventionTime { get; set; }

        /// <summary>
        /// Intervention time already recorded.
        /// </summary>
        public decimal RealInterventionTime { get; set; }
    }
}
