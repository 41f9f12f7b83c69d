namespace DMA.Common.Models
{
    /// <summary>
    /// Technology (trade) of a work order.
    /// </summary>
    public class WorkOrderTechnologyMobile : BaseMobile
    {
        /// <summary>
        /// True when the user may pick this technology.
        /// </summary>
        public bool IsAuthorized { get; set; }
    }
}
