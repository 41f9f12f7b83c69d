using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Link between an organisational body and a state allowed for the work orders created on the device.
    /// </summary>
    public class BodyAppWorkOrderStateMobile
    {
        /// <summary>
        /// Back-office identifier of the link; primary key of the row.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Identifier of the body.
        /// </summary>
        public string RefBody { get; set; }

        /// <summary>
        /// Identifier of the work order state.
        /// </summary>
        public string RefState { get; set; }
    }
}
