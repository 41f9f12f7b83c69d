using System.Collections.Generic;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Technician from the back office, with the bodies he belongs to.
    /// </summary>
    public class BackOfficeTechnicianMobile<TBody>
    {
        /// <summary>
        /// Identifier of the technician; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Code of the technician.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// First name of the technician.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Last name of the technician.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Bodies the technician belongs to; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TBody> Bodies { get; set; }
    }
}
