/*
 * Copies Id and Value from a source category onto a target category.
 */
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class CategorySyncService : SyncService<Category>
    {
        public override bool SyncBaseProperties(Category sourceInstance, Category targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // A null source writes nothing and returns false.
            if (SourceInstance != null)
            {
                // A null Id is stored as an empty string, while Value is copied as it is.
                TargetInstance.Id = SourceInstance.Id ?? string.Empty;
                TargetInstance.Value = SourceInstance.Value;
                return true;
            }

            return false;
        }
    }
}
