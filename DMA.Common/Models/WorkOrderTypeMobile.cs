namespace DMA.Common.Models
{
    /// <summary>
    /// Type of a work order.
    /// </summary>
    public class WorkOrderTypeMobile : BaseMobile
    {
        /// <summary>
        /// True when the user may pick this type.
        /// </summary>
        public bool IsAuthorized { get; set; }
    }
}
