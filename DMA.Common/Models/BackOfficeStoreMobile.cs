using System.Collections.Generic;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Store from the back office, with the bodies it belongs to.
    /// </summary>
    public class BackOfficeStoreMobile<TBody>
    {
        /// <summary>
        /// Identifier of the store; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Code of the store.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Name of the store.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Bodies the store belongs to; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TBody> Bodies { get; set; }
    }
}
