using DMA.Common.Enums;

namespace DMA.Common.Format
{
    /// <summary>
    /// Where in the app a request comes from.
    /// </summary>
    public class AppContext
    {
        /// <summary>
        /// Quick action that led to the request.
        /// </summary>
        public AppQuickActionOrigin QuickActionOrigin { get; set; }
    }
}
