using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Right of the user on one control, keyed by the control's back-office code.
    /// </summary>
    public class RightMobile
    {
        /// <summary>
        /// Back-office code of the control; primary key of the row.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// True when the control is shown.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// True when the control cannot be changed.
        /// </summary>
        public bool ReadOnly { get; set; }
    }
}
