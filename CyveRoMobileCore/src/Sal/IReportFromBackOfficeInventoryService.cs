/*
 * Builds an InventoryReport from a BackOfficeInventory.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public interface IReportFromBackOfficeInventoryService
    {
        InventoryReport CreateReport(BackOfficeInventory backOfficeInventory);
    }
}
