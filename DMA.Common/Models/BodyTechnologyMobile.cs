using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between an organisational body and a work technology.
    /// </summary>
    public class BodyTechnologyMobile
    {
        /// <summary>
        /// Back-office identifier of the link; primary key of the row.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the body.
        /// </summary>
        public string RefBody { get; set; }

        /// <summary>
        /// Identifier of the technology.
        /// </summary>
        public string RefTechnology { get; set; }
    }
}
