/*
 * Builds an inventory report from a back-office inventory by creating an empty InventoryReport and
 * letting the injected two-type sync service fill it.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class ReportFromBackOfficeInventoryService : IReportFromBackOfficeInventoryService
    {
        private readonly ISyncService<BackOfficeInventory, InventoryReport> backOfficeInventoryToReportSyncService;

        public ReportFromBackOfficeInventoryService(ISyncService<BackOfficeInventory, InventoryReport> backOfficeInventoryToReportSyncService)
        {
            this.backOfficeInventoryToReportSyncService = backOfficeInventoryToReportSyncService;
        }
        public InventoryReport CreateReport(BackOfficeInventory backOfficeInventory)
        {
            var report = new InventoryReport();
            // The boolean result is not checked, so a report object is returned even when the sync
            // copied nothing.
            backOfficeInventoryToReportSyncService.SyncBaseProperties(backOfficeInventory, report);
            return report;
        }
    }
}
