namespace DMA.Common.Models
{
    /// <summary>
    /// User of the application.
    /// </summary>
    public class UserMobile : BaseUserMobile
    {
        /// <summary>
        /// True when the user supervises others and may edit their readings.
        /// </summary>
        public bool IsSupervisor { get; set; }

        /// <summary>
        /// True when the user sees only the work orders he works on.
        /// </summary>
        public bool OnlyItsWorkOrder { get; set; }

        /// <summary>
        /// Identifier of the requester that stands for the user.
        /// </summary>
        public string RefRequester { get; set; }
    }
}
