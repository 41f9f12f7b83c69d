using System;
using SQLite;

namespace DMA.Common.Models.Inventory
{
    /// <summary>
    /// Inventory of a store that the back office asks the app to count.
    /// </summary>
    public class BackOfficeInventoryMobile<TPart> : ResourceInventoryMobile<TPart>
    {
        /// <summary>
        /// Identifier of the inventory; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Code of the inventory.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Name of the inventory.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// State of the inventory.
        /// </summary>
        public string RefState { get; set; }

        /// <summary>
        /// Name of the store counted.
        /// </summary>
        public string StoreName { get; set; }

        /// <summary>
        /// Body the inventory belongs to.
        /// </summary>
        public string BodyId { get; set; }

        /// <summary>
        /// True when the inventory is shared by every body.
        /// </summary>
        public bool SharedData { get; set; }

        /// <summary>
        /// Date the inventory was created.
        /// </summary>
        public virtual DateTimeOffset CreationDate { get; set; }
    }
}
