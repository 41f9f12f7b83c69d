namespace DMA.Common.Models
{
    /// <summary>
    /// Part line of a work order from the back office: planned and used quantities.
    /// </summary>
    public class BackOfficeResourcePart : ResourcePart
    {
        /// <summary>
        /// Quantity planned.
        /// </summary>
        public decimal DueQuantity { get; set; }

        /// <summary>
        /// Quantity already used.
        /// </summary>
        public decimal RealQuantity { get; set; }
    }
}
