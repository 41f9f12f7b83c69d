using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Parameter of a control (field) of a screen for a state.
    /// </summary>
    public class ControlMobile
    {
        /// <summary>
        /// Back-office identifier of the control parameter; primary key of the row.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Back-office code of the control.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Identifier of the state the parameter applies to.
        /// </summary>
        public string StateId { get; set; }

        /// <summary>
        /// True when the control must be filled.
        /// </summary>
        public bool IsRequired { get; set; }
    }
}
