using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Recipient of a work request.
    /// </summary>
    public class AppWorkRequestResourceRecipientMobile : ResourceWorkRequestRecipientMobile
    {
        /// <summary>
        /// Identifier of the recipient.
        /// </summary>
        public string RefRecipient { get; set; }
    }
}
