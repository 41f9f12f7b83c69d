using System.Collections.Generic;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Working request type from the back office, with the bodies that use it.
    /// </summary>
    public class BackOfficeWorkingRequestTypeMobile<TBody>
    {
        /// <summary>
        /// Identifier of the working request type; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Code of the type.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Name of the type.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Bodies that use the type; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TBody> Bodies { get; set; }
    }
}
