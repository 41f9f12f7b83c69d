using System;

namespace DMA.Common.Models
{
    /// <summary>
    /// Values entered for a job task: answer, reading, duration and comment.
    /// </summary>
    public class BaseJobTask
    {
        /// <summary>
        /// Identifier of the job the task belongs to.
        /// </summary>
        public string JobId { get; set; }

        /// <summary>
        /// Value of the chosen answer; null or 0 when none.
        /// </summary>
        public int? ChoiceValue { get; set; }

        /// <summary>
        /// Comment of the technician.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Time spent on the task.
        /// </summary>
        public int Duration { get; set; }

        /// <summary>
        /// Identifier of the measure read.
        /// </summary>
        public string MeasureId { get; set; }

        /// <summary>
        /// Measure read.
        /// </summary>
        public decimal? MeasureValue { get; set; }

        /// <summary>
        /// Identifier of the meter read.
        /// </summary>
        public string MeterId { get; set; }

        /// <summary>
        /// Meter reading.
        /// </summary>
        public long? MeterValue { get; set; }

        /// <summary>
        /// True when the reading could not be made.
        /// </summary>
        public bool NotFeasible { get; set; }

        /// <summary>
        /// Date of the reading.
        /// </summary>
        public virtual DateTimeOffset? ReadingDateTime { get; set; }
    }
}
