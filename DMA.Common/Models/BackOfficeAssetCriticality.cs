using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Asset criticality from the back office.
    /// </summary>
    public class BackOfficeAssetCriticality
    {
        /// <summary>
        /// Identifier of the asset criticality; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Name of the asset criticality.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Code of the criticality.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Colour shown for the criticality.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Identifier of the work priority the criticality stands for.
        /// </summary>
        public string PriorityId { get; set; }
    }
}
