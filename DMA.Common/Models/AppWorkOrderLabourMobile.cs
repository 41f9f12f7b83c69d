using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Labour line of a work order or work order report entered on the device.
    /// </summary>
    public class AppWorkOrderLabourMobile : AppResourceTechnicianMobile
    {
        /// <summary>
        /// Whether the labour is done; the same flag as Achieved, under the name labour lines use.
        /// </summary>
        [Ignore]
        public bool IsAchieved { get => Achieved; set => Achieved = value; }
    }
}
