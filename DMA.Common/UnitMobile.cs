using SQLite;

namespace DMA.Common
{
    /// <summary>
    /// Unit of measure of parts.
    /// </summary>
    public class UnitMobile
    {
        /// <summary>
        /// Identifier of the unit; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Code of the unit.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Name of the unit.
        /// </summary>
        public string Name { get; set; }
    }
}
