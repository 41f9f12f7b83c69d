/*
 * Declares the contract for saving, editing, sending and deleting back-office inventories and
 * their inventory reports, and for querying them. Callers work by id: list queries return ObjectId
 * lists filtered by a search text, and full objects with their children or report are fetched
 * separately by string id. Sends return a SendResult, either for one report by inventory id or for
 * all reports at once.
 */
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IBoiSyncService
    {
        List<InventoryState> GetStates();

        Task<IList<ObjectId>> GetReadPartsIds(string inventoryId, string searchText);
        Task<IList<ObjectId>> GetPartsToReadIds(string inventoryId, string searchText);

        Task<SendResult> SendBackOfficeInventorytAsync(BackOfficeInventory backOfficeInventory);

        Task DeleteInventoryReportAsync(string backOfficeInventoryId);

        Task DeleteInventoryReportAsync(BackOfficeInventory backOfficeInventory);

        Task DeleteInventoryReportPartAsync(BackOfficeInventory backOfficeInventory, string refPart);
        /// <summary>
        /// Overload that names the report part by its own id alone, without the owning inventory.
        /// </summary>
        Task DeleteInventoryReportPartAsync(string inventoryReportPartId);

        Task<SendResult> SendInventoryReportAsync(string backOfficeInventoryId);

        Task<SendResult> SendInventoryReportsAsync();

        Task SaveBackOfficeInventoryAsync(BackOfficeInventory backOfficeInventory);

        Task SaveInventoryReportAsync(Models.InventoryReport inventoryReport);

        /// <summary>
        /// The part is named by both its inventory part id and its report part id; newValue is a
        /// nullable decimal.
        /// </summary>
        Task UpdateInventoryPart(BackOfficeInventory inventory, string inventoryPartId, string inventoryReportPartId, decimal? newValue);

        Task<BackOfficeInventory> GetBackOfficeInventoryWithChilds(string id);
        Task<BackOfficeInventory> GetBackOfficeInventoryWithReport(string id);
        Task<InventoryReport> GetInventoryReportWithChilds(string id);

        IList<ObjectId> GetAllBackOfficeInventoriesId(bool inError, bool toSync, string searchText);

        int GetBackOfficeInventoryToSyncCount();

        bool InventoryHasModifiedParts(string backOfficeInventoryId);

        InventoryLine GetBackOfficeInventoryLine(string id);

        InventoryPartLine GetInventoryPartLine(string inventoryPartId);

        /// <summary>
        /// The only member that takes a CancellationToken, so a caller can cancel the item sync.
        /// </summary>
        Task SyncItemsAsync(System.Threading.CancellationToken cancellationToken);
    }
}
