using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between an organisational body and a remedy.
    /// </summary>
    public class BodyRemedyMobile
    {
        /// <summary>
        /// Back-office identifier of the link; primary key of the row.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the body.
        /// </summary>
        public string BodyId { get; set; }

        /// <summary>
        /// Identifier of the remedy.
        /// </summary>
        public string RemedyId { get; set; }
    }
}
