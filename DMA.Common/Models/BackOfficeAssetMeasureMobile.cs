using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Measure point of an asset.
    /// </summary>
    public class BackOfficeAssetMeasureMobile : IBackOfficeAssetReadable
    {
        /// <summary>
        /// Identifier of the measure point; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the asset.
        /// </summary>
        public string AssetId { get; set; }

        /// <summary>
        /// Identifier of the body the measure point belongs to.
        /// </summary>
        public string BodyId { get; set; }

        /// <summary>
        /// Identifier of the measure.
        /// </summary>
        public string MeasureId { get; set; }

        /// <summary>
        /// Name of the measure point.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Identifier of the unit of the values.
        /// </summary>
        public string UnitId { get; set; }
    }
}
