using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Organisational body (unit) of the back office.
    /// </summary>
    public class BodyMobile
    {
        /// <summary>
        /// Back-office identifier of the body; primary key of the row.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Name of the body.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// True for the principal body of the user.
        /// </summary>
        public bool Principal { get; set; }
    }
}
