using System.Collections.Generic;
using SQLite;

namespace DMA.Common.Models.Issuer
{
    /// <summary>
    /// Person who can issue a work order, with the bodies in which they can.
    /// </summary>
    public class BackOfficeIssuerMobile<TBody>
    {
        /// <summary>
        /// Identifier of the issuer; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Last name of the issuer.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// First name of the issuer.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Bodies of the issuer, stored in their own table.
        /// </summary>
        [Ignore]
        public List<TBody> Bodies { get; set; }
    }
}
