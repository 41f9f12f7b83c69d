/*
 * Three contracts for syncing base properties from a source instance to a target instance, each
 * returning a bool: one for a single type, one for two types, and one for entities that also
 * receive a sync result.
 */
using DMA.Common.Interfaces;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ISyncService<T>
    {
        bool SyncBaseProperties(T sourceInstance, T targetInstance);
    }

    public interface ISyncService<TSource, TTarget>
    {
        bool SyncBaseProperties(TSource sourceInstance, TTarget targetInstance);
    }

    /// <summary>
    /// Unlike IPaginatedSyncService, this constraint does not require TSyncResult to have a
    /// parameterless constructor.
    /// </summary>
    public interface ISyncWithChildsService<TItem, TSyncResult> where TItem : IBusinessEntity where TSyncResult : ISyncItemResult<TItem>
    {
        bool SyncBaseProperties(TItem sourceInstance, TItem targetInstance, TSyncResult syncResult);
    }
}
