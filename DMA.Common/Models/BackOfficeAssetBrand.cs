using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Asset brand from the back office.
    /// </summary>
    public class BackOfficeAssetBrand
    {
        /// <summary>
        /// Identifier of the asset brand; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Name of the asset brand.
        /// </summary>
        public string Name { get; set; }
    }
}
