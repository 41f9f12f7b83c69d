/*
 * Inventory dirty checks against a given instance and against a database copy, each with a variant
 * for parts.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public interface IInventoryIsDirtyService: IIsDirtyService<BackOfficeInventory>
    {
        bool PartsAreDirty();
        bool IsDirtyFromDB(BackOfficeInventory instanceToCheck);
        bool PartsFromDBAreDirty();
    }
}
