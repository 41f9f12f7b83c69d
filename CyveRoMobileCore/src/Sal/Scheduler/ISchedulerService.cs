/*
 * Queues background work by AsyncWorkType and returns a Guid for each request. It cancels work by
 * type and caller, and pauses or restarts the whole scheduler.
 */
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.Scheduler
{
    public interface ISchedulerService
    {
        SchedulerRunningState RunningState { get; }

        Task PauseScheduler(bool pausedByUser);
        void RequestCancelSync(AsyncWorkType asyncWorkType, string callerName = null);
        Guid RequestSync(AsyncWorkType syncType, string objectId = null, string callerName = null);
        Task RestartScheduler();
    }
}
