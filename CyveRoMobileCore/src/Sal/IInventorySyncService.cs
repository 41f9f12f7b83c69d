/*
 * Inventory sync with an extra parts step from source to target; the step takes a toDel list of
 * parts and returns a bool.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Sal
{
    public interface IInventorySyncService: ISyncService<BackOfficeInventory>
    {
        bool PartsSync(BackOfficeInventory sourceInstance, BackOfficeInventory targetInstance, List<BackOfficeInventoryPart> toDel);
    }
}
