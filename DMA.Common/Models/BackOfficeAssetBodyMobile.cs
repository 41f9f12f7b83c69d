using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between an asset and a body (organisational unit) that can see it.
    /// </summary>
    public class BackOfficeAssetBodyMobile
    {
        /// <summary>
        /// Identifier of the link; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the asset.
        /// </summary>
        public string AssetId { get; set; }

        /// <summary>
        /// Identifier of the body.
        /// </summary>
        public string BodyId { get; set; }
    }
}
