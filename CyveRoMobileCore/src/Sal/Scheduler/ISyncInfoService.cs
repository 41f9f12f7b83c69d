/*
 * Gives the current sync message for each AsyncWorkType and clears the scheduler log history.
 */
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Sal.Scheduler
{
    public interface ISyncInfoService
    {
        void ClearSchedulerLogHistory();
        Dictionary<AsyncWorkType, SyncInfoServiceMessage> GetCurrentSyncInfo();
    }
}
