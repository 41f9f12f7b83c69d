/*
 * Sync base for differing source and target types, both of which need a parameterless constructor.
 * Implementations store each call's pair in the two protected properties.
 */
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal
{
    public abstract class SyncService<TSource, TTarget> : ISyncService<TSource, TTarget>
        where TSource : class, new()
        where TTarget : class, new()
    {
        public abstract bool SyncBaseProperties(TSource sourceInstance, TTarget targetInstance);
        protected TSource SourceInstance { get; set; }
        protected TTarget TargetInstance { get; set; }
    }
}
