using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// State a work order may be moved to, as sent by the back office with the work order.
    /// </summary>
    public class AllowedStateMobile
    {
        /// <summary>
        /// Identifier of the allowed-state row; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the work order the state belongs to.
        /// </summary>
        public string RefWO { get; set; }

        /// <summary>
        /// Identifier of the allowed work state.
        /// </summary>
        public string RefState { get; set; }
    }
}
