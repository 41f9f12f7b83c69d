using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Person known by the back office (user, requester).
    /// </summary>
    public class BaseUserMobile
    {
        /// <summary>
        /// Back-office identifier of the person; primary key of the row.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// First name.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Last name.
        /// </summary>
        public string LastName { get; set; }
    }
}
