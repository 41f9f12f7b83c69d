/*
 * Breaks the work-order back-office equality check into comparisons of its parts: authorized
 * states, files, job tasks, meters, parts, signatures, tasks, technicians and user-in lines. Each
 * comparison takes both the local and the back-office instance, so a caller can find which part
 * differs.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public interface IWorkOrderComparisonService : IBackOfficeComparisonService<WorkOrder>
    {
        bool AuthorizedStatesAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance);
        bool FilesAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance);
        bool JobTasksAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance);
        bool MetersAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance);
        bool PartsAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance);
        bool SignaturesAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance);
        bool TasksAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance);
        bool TechniciansAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance);
        bool UserInLinesAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance);
    }
}
