using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Interface des services concernant le DeepLinking
    /// </summary>
    public interface IDeepLinkingService
    {
        /// <summary>
        /// Lance l'application UBleam depuis le BackUp
        /// </summary>
        /// <returns>Un Task</returns>
        Task LaunchUBleam();
    }
}
