using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between an organisational body and a work priority.
    /// </summary>
    public class BodyPriorityMobile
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
        /// Identifier of the priority.
        /// </summary>
        public string RefPriority { get; set; }
    }
}
