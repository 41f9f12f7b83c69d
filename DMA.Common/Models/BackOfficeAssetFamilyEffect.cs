using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between an asset family and a effect that can be chosen for its assets.
    /// </summary>
    public class BackOfficeAssetFamilyEffect
    {
        /// <summary>
        /// Identifier of the link; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the asset family.
        /// </summary>
        public string AssetFamillyId { get; set; }

        /// <summary>
        /// Identifier of the effect.
        /// </summary>
        public string EffectId { get; set; }
    }
}
