namespace DMA.Common.Models
{
    /// <summary>
    /// Parameters of the job-task checks made when a work order is closed.
    /// </summary>
    public class JobTaskParametersMobile
    {
        /// <summary>
        /// True when closing a work order with unfinished tasks must warn the user.
        /// </summary>
        public bool WarnOnInvalidTask { get; set; }

        /// <summary>
        /// Identifiers of the states that trigger the warning, separated by ';'.
        /// </summary>
        public string WorkOrderStatesForWarn { get; set; }
    }
}
