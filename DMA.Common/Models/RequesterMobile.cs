namespace DMA.Common.Models
{
    /// <summary>
    /// Requester of work requests.
    /// </summary>
    public class RequesterMobile : BaseUserMobile
    {
        /// <summary>
        /// Phone number of the requester.
        /// </summary>
        public string Phone { get; set; }
    }
}
