namespace DMA.Common.Models
{
    /// <summary>
    /// Task of a job of a work order.
    /// </summary>
    public class WorkOrderJobTask : BaseJobTask
    {
        /// <summary>
        /// Identifier of the task.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Title of the task.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Description of the task.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Position of the task in the job.
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// Position shown to the user.
        /// </summary>
        public string DisplayablePosition { get; set; }

        /// <summary>
        /// Kind of answer the task expects.
        /// </summary>
        public JobTaskType TaskType { get; set; }
    }
}
