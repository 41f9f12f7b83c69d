using System.Collections.Generic;
using SQLite;

namespace DMA.Common.Models.Inventory
{
    /// <summary>
    /// Inventory document (a back-office inventory or the report the app makes of it) with its part
    /// lines; the lines are stored in their own table.
    /// </summary>
    public class ResourceInventoryMobile<TPart>
    {
        /// <summary>
        /// Part lines of the document.
        /// </summary>
        [Ignore]
        public List<TPart> Parts { get; set; }
    }
}
