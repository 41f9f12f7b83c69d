using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Asset state from the back office.
    /// </summary>
    public class BackOfficeAssetState
    {
        /// <summary>
        /// Identifier of the asset state; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Name of the asset state.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Whether an asset in this state is in service.
        /// </summary>
        public bool Servicing { get; set; }
    }
}
