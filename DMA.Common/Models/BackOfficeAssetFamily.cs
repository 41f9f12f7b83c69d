using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Asset family from the back office.
    /// </summary>
    public class BackOfficeAssetFamily
    {
        /// <summary>
        /// Identifier of the asset family; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Name of the asset family.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Code of the family.
        /// </summary>
        public string Code { get; set; }
    }
}
