/*
 * Same-type sync base. Implementations store each call's pair in the protected properties, which
 * subclasses read after calling the base.
 */
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal
{
    public abstract class SyncService<T> : ISyncService<T> where T: class
    {
        public abstract bool SyncBaseProperties(T sourceInstance, T targetInstance);
        protected T SourceInstance { get; set; }
        protected T TargetInstance { get; set; }
    }
}
