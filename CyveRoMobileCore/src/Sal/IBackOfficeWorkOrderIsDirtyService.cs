/*
 * Extends the work-order dirty check with per-part queries. These queries take no instance, so
 * they report on state held by the implementation.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public interface IBackOfficeWorkOrderIsDirtyService : IIsDirtyService<WorkOrder>
    {
        bool FilesAreDirty();
        bool JobTasksAreDirty();
        bool MetersAreDirty();
        bool PartsAreDirty();
        bool SignaturesAreDirty();
        bool TasksAreDirty();
        bool TechniciansAreDirty();
    }
}
