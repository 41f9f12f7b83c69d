/*
 * Scheduler state, with pauses split by whether the user or the system caused them.
 */
namespace CyveRo.Mobile.Core.Sal.Scheduler
{
    public enum SchedulerRunningState
    {
        Running,
        PausedByUser,
        PausedBySystem
    }
}
