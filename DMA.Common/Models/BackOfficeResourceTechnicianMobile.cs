namespace DMA.Common.Models
{
    /// <summary>
    /// Technician line of a work order from the back office: planned and recorded intervention times.
    /// </summary>
    public class BackOfficeResourceTechnicianMobile : ResourceTechnicianMobile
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
