using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Meter of an asset.
    /// </summary>
    public class BackOfficeAssetMeterMobile : IBackOfficeAssetReadable
    {
        /// <summary>
        /// Identifier of the meter; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the asset.
        /// </summary>
        public string AssetId { get; set; }

        /// <summary>
        /// Name of the meter.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Identifier of the unit of the values.
        /// </summary>
        public string UnitId { get; set; }

        /// <summary>
        /// Whether the meter only counts up.
        /// </summary>
        public bool IsAscending { get; set; }

        /// <summary>
        /// Whether a reading is entered as the difference from the previous one.
        /// </summary>
        public bool IsDiffenrential { get; set; }
    }
}
