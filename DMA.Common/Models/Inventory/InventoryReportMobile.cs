using System;
using SQLite;

namespace DMA.Common.Models.Inventory
{
    /// <summary>
    /// Report of the counting of a back-office inventory, sent to the back office.
    /// </summary>
    public class InventoryReportMobile<TPart> : ResourceInventoryMobile<TPart>
    {
        /// <summary>
        /// Identifier of the report; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Inventory counted.
        /// </summary>
        public string RefBackOfficeInventory { get; set; }

        /// <summary>
        /// State given to the inventory.
        /// </summary>
        public string RefState { get; set; }

        /// <summary>
        /// Date the counting began.
        /// </summary>
        public virtual DateTimeOffset BeginDate { get; set; }
    }
}
