using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between an asset criticality and a body (organisational unit) that can use it.
    /// </summary>
    public class BackOfficeAssetCriticalityBody
    {
        /// <summary>
        /// Identifier of the link; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the asset criticality.
        /// </summary>
        public string AssetCriticalityId { get; set; }

        /// <summary>
        /// Identifier of the body.
        /// </summary>
        public string BodyId { get; set; }
    }
}
