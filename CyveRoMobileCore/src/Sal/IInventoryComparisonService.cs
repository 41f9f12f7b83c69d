/*
 * Adds a comparison of the part lists to the back-office inventory equality check.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public interface IInventoryComparisonService : IBackOfficeComparisonService<BackOfficeInventory>
    {
        bool PartsAreEqual(BackOfficeInventory currentInstance, BackOfficeInventory backOfficeInstance);
    }
}
