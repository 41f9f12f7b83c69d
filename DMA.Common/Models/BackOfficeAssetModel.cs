using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Asset model from the back office.
    /// </summary>
    public class BackOfficeAssetModel
    {
        /// <summary>
        /// Identifier of the asset model; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Name of the asset model.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Identifier of the brand of the model.
        /// </summary>
        public string BrandId { get; set; }
    }
}
