using System;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Past work order of an asset, as listed in its intervention history.
    /// </summary>
    public class BackOfficeAssetInterventionMobile
    {
        /// <summary>
        /// Identifier of the work order; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Code of the work order.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Title of the work order.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// End date of the work order; null when unknown.
        /// </summary>
        public virtual DateTimeOffset? EndDate { get; set; }

        /// <summary>
        /// Identifier of the work state.
        /// </summary>
        public string StateId { get; set; }

        /// <summary>
        /// Identifier of the work type.
        /// </summary>
        public string TypeId { get; set; }

        /// <summary>
        /// Identifier of the work technology.
        /// </summary>
        public string TechnologyId { get; set; }

        /// <summary>
        /// Identifier of the last technician who worked on it.
        /// </summary>
        public string LastTechnicianId { get; set; }
    }
}
