using System.Threading;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Interface of DefaultResourcesDownloader.
    /// </summary>
    public interface IDefaultResourcesDownloader
    {
        /// <summary>
        /// Synchroniser les ressources de contenu par défaut.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Represents an asynchronous operation.</returns>
        Task SyncDefaultResourcesAsync(CancellationToken cancellationToken);
    }
}
