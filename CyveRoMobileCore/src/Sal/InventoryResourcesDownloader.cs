/*
 * Downloads inventory reference data in a fixed sequence, each step awaited before the next:
 * inventory states when enabled, then parts, stores and storage locations. Stores and storage
 * locations each get a new progress view, titled with a translated label, before they sync.
 */
using System.Threading;
using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Parts;
using CyveRo.Mobile.Core.Sal.PaginatedSync.StorageLocations;
using CyveRo.Mobile.Core.Sal.PaginatedSync.Stores;

#nullable disable
namespace CyveRo.Mobile.Core.Sal
{
  public class InventoryResourcesDownloader : IInventoryResourcesDownloader
  {
    private readonly IBackOfficeParametersService backOfficeParametersService;
    private readonly ITemplateService<InventoryState> inventoryStateService;
    private readonly IPaginatedSyncService<BackOfficePart, PartSyncItemResult> partPaginatedSyncService;
    private readonly IPaginatedSyncService<BackOfficeStorageLocation, StorageLocationSyncItemResult> storageLocationSyncService;
    private readonly IPaginatedSyncService<BackOfficeStore, StoreSyncItemResult> storeSyncService;
    private readonly ITranslationsService translationsService;

    public InventoryResourcesDownloader(
      IBackOfficeParametersService backOfficeParametersService,
      ITemplateService<InventoryState> inventoryStateService,
      IPaginatedSyncService<BackOfficePart, PartSyncItemResult> partPaginatedSyncService,
      IPaginatedSyncService<BackOfficeStore, StoreSyncItemResult> storeSyncService,
      IPaginatedSyncService<BackOfficeStorageLocation, StorageLocationSyncItemResult> storageLocationSyncService,
      ITranslationsService translationsService)
    {
      this.backOfficeParametersService = backOfficeParametersService;
      this.inventoryStateService = inventoryStateService;
      this.partPaginatedSyncService = partPaginatedSyncService;
      this.storageLocationSyncService = storageLocationSyncService;
      this.storeSyncService = storeSyncService;
      this.translationsService = translationsService;
    }

    /// <summary>
    /// isCompleteSyncRequested reaches only the store and storage location syncs. Cancellation is
    /// checked after parts and after stores, so a cancelled token returns early without starting
    /// the next step. The inventory state sync takes no token.
    /// </summary>
    public async Task SyncInventoryResourceAsync(
      bool isCompleteSyncRequested,
      CancellationToken cancellationToken)
    {
      await this.SyncInventoryState();
      // Parts always sync; they get the token but not the complete-sync flag.
      await this.partPaginatedSyncService.SyncItems(cancellationToken);
      if (cancellationToken.IsCancellationRequested)
        return;
      // A new progress view, labelled with the translated store caption, is opened before the
      // store sync begins.
      this.storeSyncService.ShowNewProgressView(this.translationsService.GetLabel(Label.DMA_Mobile_Lbl_Store));
      await this.storeSyncService.SyncItems(isCompleteSyncRequested, cancellationToken);
      if (cancellationToken.IsCancellationRequested)
        return;
      this.storageLocationSyncService.ShowNewProgressView(this.translationsService.GetLabel(Label.DMA_Mobile_Lbl_StorageLocation));
      await this.storageLocationSyncService.SyncItems(isCompleteSyncRequested, cancellationToken);
    }

    /// <summary>
    /// Skipped entirely when the DownloadInventoryState flag is false; the parameters are read
    /// again on every call.
    /// </summary>
    private async Task SyncInventoryState()
    {
      if (!this.backOfficeParametersService.GetWebServicesParameters().DownloadInventoryState)
        return;
      await this.inventoryStateService.SyncItemsAsync();
    }
  }
}
