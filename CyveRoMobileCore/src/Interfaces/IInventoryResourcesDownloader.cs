using System.Threading;
using System.Threading.Tasks;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Interface of InventoryResourceDownloader.
    /// </summary>
    public interface IInventoryResourcesDownloader
    {

        /// <summary>
        /// Synchroniser les ressources de contenu d'inventaire.
        /// </summary>
        /// <param name="isCompleteSyncRequested">Total synchronization done by user</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Represents an asynchronous operation.</returns>
        Task SyncInventoryResourceAsync(bool isCompleteSyncRequested, CancellationToken cancellationToken);
    }
}
