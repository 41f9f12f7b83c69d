using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between a part and a body (organisational unit) it belongs to.
    /// </summary>
    public class BackOfficePartBodyMobile
    {
        /// <summary>
        /// Identifier of the link; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the part.
        /// </summary>
        public string RefPart { get; set; }

        /// <summary>
        /// Identifier of the body.
        /// </summary>
        public string RefBody { get; set; }
    }
}
