using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between an organisational body and a custom field.
    /// </summary>
    public class BodyCustomFieldMobile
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
        /// Identifier of the custom field.
        /// </summary>
        public string RefCustomField { get; set; }
    }
}
