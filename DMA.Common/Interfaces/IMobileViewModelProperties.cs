using DMA.Common.Enums;

namespace DMA.Common.Interfaces
{
    /// <summary>
    /// Screen whose properties the action-menu statements can test.
    /// </summary>
    public interface IMobileViewModelProperties
    {
        /// <summary>
        /// Screen the view model belongs to.
        /// </summary>
        AppScreen GetScreen();
    }
}
