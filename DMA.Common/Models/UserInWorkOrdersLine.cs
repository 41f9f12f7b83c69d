namespace DMA.Common.Models
{
    /// <summary>
    /// User who works on a work order.
    /// </summary>
    public class UserInWorkOrdersLine
    {
        /// <summary>
        /// Identifier of the line.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the user.
        /// </summary>
        public string RefUser { get; set; }

        /// <summary>
        /// Identifier of the work order.
        /// </summary>
        public string RefWO { get; set; }
    }
}
