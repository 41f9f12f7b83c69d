using System.Collections.Generic;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Recipient of work requests, from the back office.
    /// </summary>
    public class BackOfficeRecipientMobile<TBody>
    {
        /// <summary>
        /// Identifier of the recipient; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Code of the recipient.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// First name of the recipient.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Last name of the recipient.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Bodies the recipient belongs to; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TBody> Bodies { get; set; }
    }
}
