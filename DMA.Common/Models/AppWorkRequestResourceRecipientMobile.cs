using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Recipient of a work request.
    /// </summary>
    public class AppWorkRequestResourceRecipientMobile
    {
        /// <summary>
        /// Identifier of the recipient line; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the recipient.
        /// </summary>
        public string RefRecipient { get; set; }
    }
}
