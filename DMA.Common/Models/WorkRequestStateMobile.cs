namespace DMA.Common.Models
{
    /// <summary>
    /// State of a work request.
    /// </summary>
    public class WorkRequestStateMobile : BaseMobile
    {
        /// <summary>
        /// True when the state is archived.
        /// </summary>
        public bool IsArchived { get; set; }
    }
}
