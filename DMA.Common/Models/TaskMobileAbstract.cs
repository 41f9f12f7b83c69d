namespace DMA.Common.Models
{
    /// <summary>
    /// Simple task (check item) of a work order or work report.
    /// </summary>
    public abstract class TaskMobileAbstract
    {
        /// <summary>
        /// Identifier of the task.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Code of the task.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Text of the task.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Position of the task.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// 1 when the task is done, 0 otherwise.
        /// </summary>
        public int State { get; set; }
    }
}
