namespace DMA.Common.Models
{
    /// <summary>
    /// Part used on a work order or work report.
    /// </summary>
    public class ResourcePart
    {
        /// <summary>
        /// Identifier of the line.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the part.
        /// </summary>
        public string PartId { get; set; }

        /// <summary>
        /// Code of the part.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Identifier of the store the part comes from.
        /// </summary>
        public string StoreId { get; set; }

        /// <summary>
        /// Identifier of the unit of the quantities.
        /// </summary>
        public string UnitId { get; set; }

        /// <summary>
        /// True when the part has been used.
        /// </summary>
        public bool Achieved { get; set; }
    }
}
