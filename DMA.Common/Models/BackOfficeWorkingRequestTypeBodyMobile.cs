using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between a working request type and a body (organisational unit) it belongs to.
    /// </summary>
    public class BackOfficeWorkingRequestTypeBodyMobile
    {
        /// <summary>
        /// Identifier of the link; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the working request type.
        /// </summary>
        public string RefWorkingRequestType { get; set; }

        /// <summary>
        /// Identifier of the body.
        /// </summary>
        public string RefBody { get; set; }
    }
}
