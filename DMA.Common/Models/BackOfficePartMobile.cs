using System.Collections.Generic;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Spare part from the back office, with the bodies that use it and its stock per store.
    /// </summary>
    public class BackOfficePartMobile<TBody, TStock>
    {
        /// <summary>
        /// Identifier of the part; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Code of the part.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Name of the part.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Identifier of the unit the part is counted in.
        /// </summary>
        public string UnitId { get; set; }

        /// <summary>
        /// Bodies that use the part; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TBody> Bodies { get; set; }

        /// <summary>
        /// Stock of the part per store; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TStock> PartStocks { get; set; }
    }
}
