using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Stock of a part in one store.
    /// </summary>
    public class BackOfficePartStockMobile
    {
        /// <summary>
        /// Identifier of the stock line; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the part.
        /// </summary>
        public string PartId { get; set; }

        /// <summary>
        /// Identifier of the store.
        /// </summary>
        public string StoreId { get; set; }

        /// <summary>
        /// Identifier of the storage location of the part in the store.
        /// </summary>
        public string StorageLocationId { get; set; }

        /// <summary>
        /// Identifier of the unit the part is counted in in this store.
        /// </summary>
        public string UnitId { get; set; }

        /// <summary>
        /// Unit value of the part in the store, used as the price of a stock movement.
        /// </summary>
        public decimal Vac { get; set; }

        /// <summary>
        /// Whether the store manages a stock of the part.
        /// </summary>
        public bool StockManagement { get; set; }
    }
}
