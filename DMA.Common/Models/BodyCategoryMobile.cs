using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between an organisational body and a labour category.
    /// </summary>
    public class BodyCategoryMobile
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
        /// Identifier of the category.
        /// </summary>
        public string CategoryId { get; set; }
    }
}
