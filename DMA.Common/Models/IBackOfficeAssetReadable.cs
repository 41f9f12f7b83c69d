namespace DMA.Common.Models
{
    /// <summary>
    /// Meter or measure of an asset that can be read.
    /// </summary>
    public interface IBackOfficeAssetReadable
    {
        /// <summary>
        /// Identifier of the readable.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Name of the readable.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Identifier of the asset the readable belongs to.
        /// </summary>
        string AssetId { get; }

        /// <summary>
        /// Identifier of the unit of the readings.
        /// </summary>
        string UnitId { get; }
    }
}
