using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Storage location in a store, from the back office.
    /// </summary>
    public class BackOfficeStorageLocationMobile
    {
        /// <summary>
        /// Identifier of the storage location; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Code of the storage location.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Name of the storage location.
        /// </summary>
        public string Name { get; set; }
    }
}
