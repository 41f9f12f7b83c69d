using System;

namespace DMA.Common.Interfaces
{
    /// <summary>
    /// Reading entered for a meter or a measure of an asset.
    /// </summary>
    public interface IReadableInput
    {
        /// <summary>
        /// Identifier of the reading.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Date and time of the reading.
        /// </summary>
        DateTimeOffset InputDate { get; }

        /// <summary>
        /// Value read.
        /// </summary>
        decimal Value { get; }
    }
}
