namespace DMA.Common.Models
{
    /// <summary>
    /// Part line of a work order or work report entered on the device: the change made to the used quantity.
    /// </summary>
    public class AppResourcePart : ResourcePart
    {
        /// <summary>
        /// Quantity added to (or, when negative, taken from) the quantity already used.
        /// </summary>
        public decimal DifferenceQuantity { get; set; }
    }
}
