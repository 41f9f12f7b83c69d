/*
 * Mirrors a work order into a work report: SyncBaseProperties copies the header fields, and
 * JobTasksSync, MetersSync and TasksSync reconcile one child collection each. Every public method
 * first stores its arguments in the inherited SourceInstance and TargetInstance properties, so
 * each call overwrites what the previous call left there. Items missing from the report are
 * created and filled by the matching injected service's SyncBaseProperties. Report items that the
 * order no longer has are appended to caller-supplied lists and then removed, so the caller learns
 * what was dropped.
 */
using System.Collections.Generic;
using System.Linq;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class WorkOrderToWorkReportSyncService : SyncService<WorkOrder, WorkReport>, IWorkOrderToWorkReportSyncService
    {
        /// <summary>
        /// Fills WRJobTask entries from WorkOrderJob data, both for new job tasks and for ones that
        /// already match.
        /// </summary>
        private readonly ISyncService<DMA.Common.Models.WorkOrderJob> jobTaskSyncService;
        private readonly ISyncService<DMA.Common.Models.MeterMobileAbstract> meterSyncService;
        private readonly ISyncService<DMA.Common.Models.TaskMobileAbstract> taskSyncService;

        public WorkOrderToWorkReportSyncService(ISyncService<DMA.Common.Models.WorkOrderJob> jobTaskSyncService, ISyncService<DMA.Common.Models.MeterMobileAbstract> meterSyncService, ISyncService<DMA.Common.Models.TaskMobileAbstract> taskSyncService) : base()
        {
            this.jobTaskSyncService = jobTaskSyncService;
            this.meterSyncService = meterSyncService;
            this.taskSyncService = taskSyncService;
        }

        /// <summary>
        /// Matches job tasks by Id. After the first loop every source job has a report counterpart,
        /// so the second loop always finds matches and the result is true whenever the source has
        /// any job tasks. Example: source {1,2}, report {2,3}: job 1 is added, jobs 1 and 2 are
        /// re-synced, and job 3 goes to toDel with its nested tasks before being removed. taskToDel
        /// has no null check, so callers must pass a list.
        /// </summary>
        public bool JobTasksSync(WorkOrder sourceInstance, WorkReport targetInstance, List<WRJobTask> toDel, List<WRJobTaskTask> taskToDel)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            bool modification = false;
            if (SourceInstance != null)
            {
                if (SourceInstance.JobTasks != null && SourceInstance.JobTasks.Count > 0)
                {
                    foreach (var sourceInstanceRessource in SourceInstance.JobTasks)
                    {
                        // TargetInstance.JobTasks is used without a null check on this path.
                        var values = TargetInstance.JobTasks.FirstOrDefault(x => x.Id == sourceInstanceRessource.Id);
                        if (values == null)
                        {
                            modification = true;
                            values = new WRJobTask();
                            this.jobTaskSyncService.SyncBaseProperties(sourceInstanceRessource, values);
                            TargetInstance.JobTasks.Add(values);
                        }
                    }

                    // This loop also visits the items just added, so a new job's properties are
                    // copied a second time.
                    foreach (var targetInstanceRessource in TargetInstance.JobTasks)
                    {
                        var sourceRessourceValue = SourceInstance.JobTasks.FirstOrDefault(x => x.Id == targetInstanceRessource.Id);
                        if (sourceRessourceValue != null)
                        {
                            modification = true;
                            foreach (var task in targetInstanceRessource.Tasks)
                            {
                                // A nested task whose Id is gone from the source job is only
                                // queued in taskToDel. It stays in targetInstanceRessource.Tasks,
                                // and the caller is left to remove it.
                                if (sourceRessourceValue.JobTasks.FirstOrDefault(t => t.Id == task.Id) == null)
                                    taskToDel.Add(task);
                            }
                            this.jobTaskSyncService.SyncBaseProperties(sourceRessourceValue, targetInstanceRessource);
                        }
                        else
                        {
                            // A report job that is absent from the source is queued only when
                            // toDel is given. With a null toDel it stays in the report.
                            if (sourceRessourceValue == null && toDel != null)
                            {
                                toDel.Add(targetInstanceRessource);
                                taskToDel.AddRange(targetInstanceRessource.Tasks);
                            }
                        }
                    }

                    // Removal waits until after the loop because removing from
                    // TargetInstance.JobTasks inside its own foreach would throw. Every entry in
                    // toDel is removed, including ones the caller passed in, and List.Remove
                    // simply returns false for entries that are not present.
                    if (toDel != null)
                    {
                        foreach (var item in toDel)
                        {
                            TargetInstance.JobTasks.Remove(item);
                        }
                    }
                }
                else
                {
                    // An empty or null source clears the whole report collection, but modification
                    // stays false even though items were removed.
                    if (TargetInstance.JobTasks != null && TargetInstance.JobTasks.Count > 0)
                    {
                        if (toDel != null)
                            toDel.AddRange(TargetInstance.JobTasks);

                        foreach (var item in TargetInstance.JobTasks)
                        {
                            taskToDel.AddRange(item.Tasks);
                        }

                        TargetInstance.JobTasks.Clear();
                    }
                }
            }

            return modification;
        }

        /// <summary>
        /// Matches meters on the pair RefAsset and RefMeter, so two meters count as the same only
        /// when both values are equal. Meters that already match are not re-synced. The result is
        /// true only when at least one meter was added. Example: source {(A,1),(A,2)}, report
        /// {(A,1),(B,1)}: (A,2) is added, (B,1) is queued and removed, and the method returns true.
        /// </summary>
        public bool MetersSync(WorkOrder sourceInstance, WorkReport targetInstance, List<WRMeter> toDel)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            bool modification = false;
            if (SourceInstance != null)
            {
                if (SourceInstance.Meters != null && SourceInstance.Meters.Count > 0)
                {
                    foreach (var sourceInstanceRessource in SourceInstance.Meters)
                    {
                        var values = TargetInstance.Meters.FirstOrDefault(x => x.RefAsset == sourceInstanceRessource.RefAsset && x.RefMeter == sourceInstanceRessource.RefMeter);
                        if (values == null)
                        {
                            modification = true;
                            values = new WRMeter();
                            this.meterSyncService.SyncBaseProperties(sourceInstanceRessource, values);
                            TargetInstance.Meters.Add(values);
                        }
                    }

                    foreach (var targetInstanceRessource in TargetInstance.Meters)
                    {
                        var sourceRessourceValue = SourceInstance.Meters.FirstOrDefault(x => x.RefAsset == targetInstanceRessource.RefAsset && x.RefMeter == targetInstanceRessource.RefMeter);

                        // A report meter with no source counterpart is queued only when toDel is
                        // given; otherwise it is kept.
                        if (sourceRessourceValue == null && toDel != null)
                        {
                            toDel.Add(targetInstanceRessource);
                        }
                    }

                    if (toDel != null)
                    {
                        foreach (var item in toDel)
                        {
                            TargetInstance.Meters.Remove(item);
                        }
                    }
                }
                else
                {
                    if (TargetInstance.Meters != null && TargetInstance.Meters.Count > 0)
                    {
                        if (toDel != null)
                            toDel.AddRange(TargetInstance.Meters);
                        // The source has no meters, so everything is dropped, and this branch
                        // returns false.
                        TargetInstance.Meters.Clear();
                    }
                }
            }

            return modification;
        }

        /// <summary>
        /// Copies the order's Id into RefWo along with the code, state, type and technology
        /// references. Returns true whenever the source is non-null, even if no value actually
        /// changed, and returns false without touching the report when it is null.
        /// </summary>
        public override bool SyncBaseProperties(WorkOrder sourceInstance, WorkReport targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.RefWo = SourceInstance.Id;
                TargetInstance.Code = SourceInstance.Code;
                TargetInstance.RefState = SourceInstance.RefState;
                TargetInstance.RefType = SourceInstance.RefType;
                TargetInstance.RefTechnology = SourceInstance.RefTechnology;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reconciles tasks by Id in the same way as MetersSync: missing tasks are added, and only
        /// additions set the result to true. Tasks that already match are not refreshed from the
        /// source.
        /// </summary>
        public bool TasksSync(WorkOrder sourceInstance, WorkReport targetInstance, List<WRTask> toDel)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            bool modification = false;
            if (SourceInstance != null)
            {
                if (SourceInstance.Tasks != null && SourceInstance.Tasks.Count > 0)
                {
                    foreach (var sourceInstanceRessource in SourceInstance.Tasks)
                    {
                        var values = TargetInstance.Tasks.FirstOrDefault(x => x.Id == sourceInstanceRessource.Id);
                        if (values == null)
                        {
                            modification = true;
                            values = new WRTask();
                            this.taskSyncService.SyncBaseProperties(sourceInstanceRessource, values);
                            TargetInstance.Tasks.Add(values);
                        }
                    }

                    // The scan runs after the additions, so newly added tasks always find their
                    // source and are never queued.
                    foreach (var targetInstanceRessource in TargetInstance.Tasks)
                    {
                        var sourceRessourceValue = SourceInstance.Tasks.FirstOrDefault(x => x.Id == targetInstanceRessource.Id);
                        if (sourceRessourceValue == null && toDel != null)
                        {
                            toDel.Add(targetInstanceRessource);
                        }
                    }

                    // As with the other collections, items are removed only after the foreach
                    // ends, so the list is not modified while it is being enumerated.
                    if (toDel != null)
                    {
                        foreach (var item in toDel)
                        {
                            TargetInstance.Tasks.Remove(item);
                        }
                    }
                }
                else
                {
                    if (TargetInstance.Tasks != null && TargetInstance.Tasks.Count > 0)
                    {
                        if (toDel != null)
                            toDel.AddRange(TargetInstance.Tasks);
                        // The queue is filled before Clear so the caller still receives the
                        // removed tasks.
                        TargetInstance.Tasks.Clear();
                    }
                }
            }

            return modification;
        }
    }
}
