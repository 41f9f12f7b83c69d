using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Recipient line of a work request.
    /// </summary>
    public class ResourceWorkRequestRecipientMobile
    {
        /// <summary>
        /// Identifier of the recipient line; primary key of the row.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }
    }
}
