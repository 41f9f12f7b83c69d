namespace DMA.Common.Models
{
    /// <summary>
    /// Kind of answer a job task expects. The reading kinds have two or three names in the code
    /// (Measure / MxMeasure / ScaleReading, Meter / MxMeter, Counter / CountMeasure): each group
    /// is one kind, so the names share one value.
    /// </summary>
    public enum JobTaskType
    {
        /// <summary>
        /// Free text answer.
        /// </summary>
        Text = 0,

        /// <summary>
        /// Numeric answer.
        /// </summary>
        Number = 1,

        /// <summary>
        /// Picture answer.
        /// </summary>
        Picture = 2,

        /// <summary>
        /// Reading of one of the asset's measures (MeasureId, MeasureValue).
        /// </summary>
        Measure = 3,

        /// <summary>
        /// Same kind as <see cref="Measure"/>.
        /// </summary>
        MxMeasure = Measure,

        /// <summary>
        /// Same kind as <see cref="Measure"/>.
        /// </summary>
        ScaleReading = Measure,

        /// <summary>
        /// Reading of one of the asset's meters (MeterId, MeterValue).
        /// </summary>
        Meter = 4,

        /// <summary>
        /// Same kind as <see cref="Meter"/>.
        /// </summary>
        MxMeter = Meter,

        /// <summary>
        /// Count entered without choosing a readable (MeasureValue).
        /// </summary>
        Counter = 5,

        /// <summary>
        /// Same kind as <see cref="Counter"/>.
        /// </summary>
        CountMeasure = Counter
    }
}
