namespace DMA.Common.Models
{
    /// <summary>
    /// Task line of a work order from the back office.
    /// </summary>
    public abstract class BackOfficeWorkOrderTaskMobileAbstract : TaskMobileAbstract
    {
        /// <summary>
        /// Identifier of the work order the task belongs to.
        /// </summary>
        public string RefWO { get; set; }
    }
}
