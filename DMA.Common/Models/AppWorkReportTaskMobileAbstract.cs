namespace DMA.Common.Models
{
    /// <summary>
    /// Task line of a work report.
    /// </summary>
    public abstract class AppWorkReportTaskMobileAbstract : TaskMobileAbstract
    {
        /// <summary>
        /// Identifier of the work report the task belongs to.
        /// </summary>
        public string RefWR { get; set; }
    }
}
