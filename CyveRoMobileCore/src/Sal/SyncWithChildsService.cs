/*
 * Sync base for business entities whose sync call also takes a result object typed as
 * ISyncItemResult of the item. Each call's pair is kept in the protected properties.
 */
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal
{
    public abstract class SyncWithChildsService<TItem, TSyncResult> : ISyncWithChildsService<TItem, TSyncResult>
        where TItem : class, IBusinessEntity
        where TSyncResult : ISyncItemResult<TItem>
    {
        public abstract bool SyncBaseProperties(TItem sourceInstance, TItem targetInstance, TSyncResult syncResult);
        protected TItem SourceInstance { get; set; }
        protected TItem TargetInstance { get; set; }
    }
}
