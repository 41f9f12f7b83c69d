using System;
using SQLite;

namespace DMA.Common.Models.Inventory
{
    /// <summary>
    /// Part line of a back-office inventory.
    /// </summary>
    public class BackOfficeInventoryPartMobile
    {
        /// <summary>
        /// Identifier of the line; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Part counted.
        /// </summary>
        public string RefPart { get; set; }

        /// <summary>
        /// Storage location of the part.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// Quantity read, or null while the part is not counted.
        /// </summary>
        public decimal? ReadingQuantity { get; set; }

        /// <summary>
        /// Date of the reading, or null.
        /// </summary>
        public virtual DateTimeOffset? ReadingDate { get; set; }
    }
}
