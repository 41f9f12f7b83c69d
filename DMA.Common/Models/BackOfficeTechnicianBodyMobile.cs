using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between a technician and a body (organisational unit) it belongs to.
    /// </summary>
    public class BackOfficeTechnicianBodyMobile
    {
        /// <summary>
        /// Identifier of the link; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the technician.
        /// </summary>
        public string RefTechnician { get; set; }

        /// <summary>
        /// Identifier of the body.
        /// </summary>
        public string RefBody { get; set; }
    }
}
