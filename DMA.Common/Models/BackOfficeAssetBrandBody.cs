using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between an asset brand and a body (organisational unit) that can use it.
    /// </summary>
    public class BackOfficeAssetBrandBody
    {
        /// <summary>
        /// Identifier of the link; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the asset brand.
        /// </summary>
        public string AssetBrandId { get; set; }

        /// <summary>
        /// Identifier of the body.
        /// </summary>
        public string BodyId { get; set; }
    }
}
