/*
 * Contract for syncing properties from a model of type T.
 */
namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ISyncProperties<T>
    {
        void SyncProperties(T model);
    }
}
