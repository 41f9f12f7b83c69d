namespace DMA.Common.Models
{
    /// <summary>
    /// Technician working on a work order or work report.
    /// </summary>
    public class ResourceTechnicianMobile
    {
        /// <summary>
        /// Identifier of the line.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the technician.
        /// </summary>
        public string RefTechnician { get; set; }

        /// <summary>
        /// True when the technician's work is done.
        /// </summary>
        public bool Achieved { get; set; }
    }
}
