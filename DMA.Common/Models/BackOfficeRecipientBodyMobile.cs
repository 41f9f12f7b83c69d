using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between a recipient and a body (organisational unit) it belongs to.
    /// </summary>
    public class BackOfficeRecipientBodyMobile
    {
        /// <summary>
        /// Identifier of the link; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the recipient.
        /// </summary>
        public string RefRecipient { get; set; }

        /// <summary>
        /// Identifier of the body.
        /// </summary>
        public string RefBody { get; set; }
    }
}
