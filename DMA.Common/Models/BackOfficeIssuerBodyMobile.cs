using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between a issuer and a body (organisational unit) it belongs to.
    /// </summary>
    public class BackOfficeIssuerBodyMobile
    {
        /// <summary>
        /// Identifier of the link; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the issuer.
        /// </summary>
        public string RefIssuer { get; set; }

        /// <summary>
        /// Identifier of the body.
        /// </summary>
        public string RefBody { get; set; }
    }
}
