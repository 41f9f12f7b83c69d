using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between a store and a body (organisational unit) it belongs to.
    /// </summary>
    public class BackOfficeStoreBodyMobile
    {
        /// <summary>
        /// Identifier of the link; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the store.
        /// </summary>
        public string StoreId { get; set; }

        /// <summary>
        /// Identifier of the body.
        /// </summary>
        public string RefBody { get; set; }
    }
}
