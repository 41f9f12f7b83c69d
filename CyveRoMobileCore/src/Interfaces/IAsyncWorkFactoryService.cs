/*
 * Returns an IAsyncWork built from a work type, object id and caller name.
 */
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IAsyncWorkFactoryService
    {
        IAsyncWork GetAsyncWork(AsyncWorkType syncType, string objectId, string callerName);
    }
}
