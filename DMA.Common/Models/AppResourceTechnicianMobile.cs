namespace DMA.Common.Models
{
    /// <summary>
    /// Technician line of a work order or work report entered on the device: the change made to the intervention time.
    /// </summary>
    public class AppResourceTechnicianMobile : ResourceTechnicianMobile
    {
        /// <summary>
        /// Intervention time added to (or, when negative, taken from) the time already recorded.
        /// </summary>
        public decimal InterventionTimeDifferenceQuantity { get; set; }
    }
}
