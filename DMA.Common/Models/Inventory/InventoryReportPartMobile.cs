using System;
using SQLite;

namespace DMA.Common.Models.Inventory
{
    /// <summary>
    /// Part line of an inventory report; it has the id of the inventory line it counts.
    /// </summary>
    public class InventoryReportPartMobile
    {
        /// <summary>
        /// Identifier of the line; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Quantity read, or null.
        /// </summary>
        public decimal? ReadingQuantity { get; set; }

        /// <summary>
        /// Date of the reading, or null.
        /// </summary>
        public virtual DateTimeOffset? ReadingDate { get; set; }
    }
}
