/*
 * Merges a source work order into a target work order: the work order's own fields are copied, and
 * each child collection is reconciled so that the target ends up holding the source's children.
 * SyncBaseProperties drives the whole pass. It calls each per-collection method in a fixed order
 * and, when the target has a WR, calls a separate work-report service after the task, job task and
 * meter steps. Every per-collection method has the same shape: it adds source children missing
 * from the target, refreshes matched children that a comparison service reports as different, then
 * moves target children absent from the source into a caller-supplied list and removes them from
 * the target. Each method first stores its two arguments in the base class's SourceInstance and
 * TargetInstance, so these hold the arguments of the latest call made on this instance.
 */
namespace CyveRo.Mobile.Core.Sal
{
    using CyveRo.Mobile.Core.Interfaces;
    using CyveRo.Mobile.Core.Models;
    using CyveRo.Mobile.Core.Sal.PaginatedSync.WorkOrders;
    using DMA.Common.Models;
    using System.Collections.Generic;
    using System.Linq;

    public class WorkOrderSyncService : SyncWithChildsService<WorkOrder, WorkOrderSyncItemResult>
    {
        /// <summary>
        /// Each child kind has a pair of services. The comparison service decides whether a matched
        /// target child differs from its source counterpart, and the sync service is asked to bring
        /// the target child in line with the source when it does.
        /// </summary>
        private readonly IBackOfficeComparisonService<WOFile> woFileComparisonService;
        private readonly ISyncService<WOFile> woFileSyncService;
        /// <summary>
        /// Job tasks use dedicated interfaces. The comparison side also checks files on their own
        /// (FilesAreEqual), and the sync side also merges files (FilesSync), which JobTasksSync
        /// relies on.
        /// </summary>
        private readonly IWOJobTaskComparisonService woJobTaskComparisonService;
        private readonly IWOJobTaskSyncService woJobTaskSyncService;
        private readonly IBackOfficeComparisonService<MeterMobileAbstract> woMeterComparisonService;
        private readonly ISyncService<MeterMobileAbstract> woMeterSyncService;
        private readonly IBackOfficeComparisonService<WOPart> woPartComparisonService;

        /// <summary>
        /// Unlike the other sync services, this one is typed over BackOfficeResourcePart rather
        /// than WOPart, the type the part comparison service works on. PartsSync passes WOPart
        /// items to it.
        /// </summary>
        private readonly ISyncService<BackOfficeResourcePart> woPartSyncService;

        private readonly IBackOfficeComparisonService<WORelatedFile> woRelatedFileComparisonService;
        private readonly ISyncService<WORelatedFile> woRelatedFileSyncService;

        /// <summary>
        /// Applies the source work order's tasks, job tasks and meters to the target's WR. It has
        /// no comparison counterpart here and is only called from SyncBaseProperties.
        /// </summary>
        private readonly IWorkOrderToWorkReportSyncService workOrderToWorkReportSyncService;
        private readonly IBackOfficeComparisonService<WOSignature> woSignatureComparisonService;
        private readonly ISyncService<WOSignature> woSignatureSyncService;
        private readonly IBackOfficeComparisonService<TaskMobileAbstract> woTaskComparisonService;
        private readonly ISyncService<TaskMobileAbstract> woTaskSyncService;
        private readonly IBackOfficeComparisonService<BackOfficeResourceTechnicianMobile> woTechnicianComparisonService;
        private readonly ISyncService<BackOfficeResourceTechnicianMobile> woTechnicianSyncService;

        /// <summary>
        /// Receives every comparison and sync service through injection and stores each one as
        /// given. Nothing is checked, so a null service only surfaces as a NullReferenceException
        /// when a method actually reaches a call on it.
        /// </summary>
        public WorkOrderSyncService(IBackOfficeComparisonService<WOPart> woPartComparisonService, IBackOfficeComparisonService<BackOfficeResourceTechnicianMobile> woTechnicianComparisonService, IBackOfficeComparisonService<MeterMobileAbstract> woMeterComparisonService, IBackOfficeComparisonService<WOSignature> woSignatureComparisonService, IBackOfficeComparisonService<WOFile> woFileComparisonService, IBackOfficeComparisonService<WORelatedFile> woRelatedFileComparisonService, IWOJobTaskComparisonService woJobTaskComparisonService, IBackOfficeComparisonService<TaskMobileAbstract> woTaskComparisonService, ISyncService<BackOfficeResourcePart> woPartSyncService, ISyncService<BackOfficeResourceTechnicianMobile> woTechnicianSyncService, ISyncService<MeterMobileAbstract> woMeterSyncService, ISyncService<WOSignature> woSignatureSyncService, ISyncService<WOFile> woFileSyncService, ISyncService<WORelatedFile> woRelatedFileSyncService, IWOJobTaskSyncService woJobTaskSyncService, ISyncService<TaskMobileAbstract> woTaskSyncService, IWorkOrderToWorkReportSyncService workOrderToWorkReportSyncService)
        {
            this.woPartComparisonService = woPartComparisonService;
            this.woTechnicianComparisonService = woTechnicianComparisonService;
            this.woMeterComparisonService = woMeterComparisonService;
            this.woSignatureComparisonService = woSignatureComparisonService;
            this.woFileComparisonService = woFileComparisonService;
            this.woRelatedFileComparisonService = woRelatedFileComparisonService;
            this.woJobTaskComparisonService = woJobTaskComparisonService;
            this.woTaskComparisonService = woTaskComparisonService;

            this.woPartSyncService = woPartSyncService;
            this.woTechnicianSyncService = woTechnicianSyncService;
            this.woMeterSyncService = woMeterSyncService;
            this.woSignatureSyncService = woSignatureSyncService;
            this.woFileSyncService = woFileSyncService;
            this.woRelatedFileSyncService = woRelatedFileSyncService;
            this.woJobTaskSyncService = woJobTaskSyncService;
            this.woTaskSyncService = woTaskSyncService;

            this.workOrderToWorkReportSyncService = workOrderToWorkReportSyncService;
        }

        /// <summary>
        /// Reconciles the target's authorized states with the source's, matching on RefState. Like
        /// UsersInLinesSync, it never compares or updates a state that exists on both sides,
        /// because only presence matters. The result is therefore true only when a state is added
        /// or the whole collection is taken from the source; removals never set it.
        /// </summary>
        public bool AuthorizedStatesSync(WorkOrder sourceInstance, WorkOrder targetInstance,
            List<WOAuthorizedState> toDel)
        {
            // These shared properties are read back through the rest of the method. TargetInstance
            // must be non-null whenever sourceInstance is, because its collection is read without
            // a check.
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;

            var result = false;

            // A null source leaves the target untouched and returns false, even when the target
            // still has children.
            if (this.SourceInstance != null)
            {
                if (SourceInstance.AuthorizedStates != null && SourceInstance.AuthorizedStates.Count > 0)
                {
                    // Both sides are non-empty, so a two-way merge runs. When the target's
                    // collection is null or empty, the else branch takes the source's collection
                    // instead.
                    if (TargetInstance.AuthorizedStates != null && TargetInstance.AuthorizedStates.Count > 0)
                    {
                        // The first pass adds source states whose RefState has no match in the
                        // target. Example: source {A, B} and target {B, C} give target {B, C, A}
                        // after this pass.
                        foreach (var newAS in SourceInstance.AuthorizedStates)
                        {
                            var origAS =
                                TargetInstance.AuthorizedStates.FirstOrDefault(x => x.RefState == newAS.RefState);
                            if (origAS == null)
                            {
                                result = true;
                                TargetInstance.AuthorizedStates.Add(newAS);
                            }
                        }

                        // The second pass walks the target after the additions. Newly added states
                        // find themselves in the source, so only states truly absent from it, like
                        // C in the example, are queued. With toDel null, nothing is queued and
                        // nothing is removed.
                        foreach (var origAS in TargetInstance.AuthorizedStates)
                        {
                            var newAS =
                                SourceInstance.AuthorizedStates.FirstOrDefault(x => x.RefState == origAS.RefState);
                            if (newAS == null)
                                if (toDel != null)
                                    toDel.Add(origAS);
                        }

                        // Removal is done after the enumeration, because changing a List<T> while
                        // a foreach walks it throws. Every entry in toDel is removed, including
                        // entries the caller put there before the call.
                        if (toDel != null)
                            foreach (var or in toDel)
                                TargetInstance.AuthorizedStates.Remove(or);
                    }
                    else
                    {
                        // The target takes the source's collection object itself rather than a
                        // copy. Later changes made through either work order therefore show in
                        // both.
                        TargetInstance.AuthorizedStates = SourceInstance.AuthorizedStates;
                        result = true;
                    }
                }
                else
                {
                    // The source has no states, so every target state is queued in toDel when it
                    // is given, and the target is emptied even when toDel is null. The result
                    // stays false although the target changed.
                    if (TargetInstance.AuthorizedStates != null && TargetInstance.AuthorizedStates.Count > 0)
                    {
                        if (toDel != null)
                            toDel.AddRange(TargetInstance.AuthorizedStates);
                        TargetInstance.AuthorizedStates.Clear();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same merge as authorized states, but files are matched on DownloadUrl, and a
        /// matched pair is refreshed when woFileComparisonService reports it as unequal. A file
        /// whose DownloadUrl changed at the source counts as one addition plus one removal, not as
        /// an update.
        /// </summary>
        public bool FilesSync(WorkOrder sourceInstance, WorkOrder targetInstance, List<WOFile> toDel)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;
            var result = false;
            if (this.SourceInstance != null)
            {
                if (SourceInstance.Files != null && SourceInstance.Files.Count > 0)
                {
                    if (TargetInstance.Files != null && TargetInstance.Files.Count > 0)
                    {
                        foreach (var newF in SourceInstance.Files)
                        {
                            // FirstOrDefault returns only the first match. When two source files
                            // share a DownloadUrl, both are compared against, and may both be
                            // copied onto, the same target entry.
                            var origT = TargetInstance.Files.FirstOrDefault(x => x.DownloadUrl == newF.DownloadUrl);
                            if (origT == null)
                            {
                                result = true;
                                TargetInstance.Files.Add(newF);
                            }
                            else
                            {
                                // The source file is passed first and the target file second, the
                                // same source-then-target order this class's own
                                // SyncBaseProperties uses. The target entry stays in the
                                // collection; it is not swapped for the source object.
                                if (!this.woFileComparisonService.IsEqual(origT, newF))
                                {
                                    result = true;
                                    this.woFileSyncService.SyncBaseProperties(newF, origT);
                                }
                            }
                        }

                        // The target is walked after additions and updates, so only files whose
                        // DownloadUrl is missing from the source are queued.
                        foreach (var origT in TargetInstance.Files)
                        {
                            var newF = SourceInstance.Files.FirstOrDefault(x => x.DownloadUrl == origT.DownloadUrl);
                            if (newF == null)
                            {
                                if (toDel != null)
                                    toDel.Add(origT);
                            }
                        }

                        if (toDel != null)
                            foreach (var or in toDel)
                                TargetInstance.Files.Remove(or);
                    }
                    else
                    {
                        TargetInstance.Files = SourceInstance.Files;
                        result = true;
                    }
                }
                else
                {
                    // As with every collection here, an empty source empties the target and still
                    // returns false.
                    if (TargetInstance.Files != null && TargetInstance.Files.Count > 0)
                    {
                        if (toDel != null)
                            toDel.AddRange(TargetInstance.Files);
                        TargetInstance.Files.Clear();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Merges job tasks matched on Id and, for matched pairs, also reconciles their nested
        /// tasks and files. toDel collects whole job tasks, taskToDel collects nested tasks, and
        /// filesToDel is only handed on to woJobTaskSyncService.FilesSync. taskToDel is used
        /// without its own null check, so it must be non-null whenever a matched job task differs
        /// or toDel is given.
        /// </summary>
        public bool JobTasksSync(WorkOrder sourceInstance, WorkOrder targetInstance, List<WOJobTask> toDel,
            List<WOJobTaskTask> taskToDel, List<WOJobTaskFile> filesToDel)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;
            var result = false;
            if (this.SourceInstance != null)
            {
                if (SourceInstance.JobTasks != null && SourceInstance.JobTasks.Count > 0)
                {
                    if (TargetInstance.JobTasks != null && TargetInstance.JobTasks.Count > 0)
                    {
                        foreach (var newJ in SourceInstance.JobTasks)
                        {
                            // Each source job task visited here is stamped with the source work
                            // order's Id before matching, so an added job task carries its parent
                            // reference. This happens only when both sides are non-empty; the
                            // whole-list copy in the else branch leaves RefWO as it is.
                            newJ.RefWO = sourceInstance.Id;
                            var origJ = TargetInstance.JobTasks.FirstOrDefault(x=>x.Id==newJ.Id);
                            if (origJ == null)
                            {
                                result = true;
                                TargetInstance.JobTasks.Add(newJ);
                            }
                            else
                            {
                                // Property differences and file differences are checked
                                // separately. A job task can have equal properties but different
                                // files, and both blocks may run for the same pair.
                                if (!this.woJobTaskComparisonService.IsEqual(origJ, newJ))
                                {
                                    result = true;
                                    // Each nested task of the target job task whose Id is not
                                    // found in the source job task's JobTasks is queued. Example:
                                    // target Tasks {10, 11} and source JobTasks {11} queue task
                                    // 10. This only runs when IsEqual reports a difference.
                                    foreach (var task in origJ.Tasks)
                                    {
                                        var newT = newJ.JobTasks.FirstOrDefault((WorkOrderJobTask t) => t.Id == task.Id);
                                        if (newT == null)
                                        {
                                            taskToDel.Add(task);
                                        }
                                    }

                                    // The queueing is done before this call, so it reads the
                                    // target's Tasks as they were before the sync service touched
                                    // the job task.
                                    this.woJobTaskSyncService.SyncBaseProperties(newJ, origJ);
                                }

                                if (!this.woJobTaskComparisonService.FilesAreEqual(origJ, newJ))
                                {
                                    result = true;
                                    // This method never adds to filesToDel itself; the list is
                                    // passed unchanged to the job-task sync service.
                                    this.woJobTaskSyncService.FilesSync(newJ, origJ, filesToDel);
                                }
                            }
                        }

                        // A target job task missing from the source is queued together with all of
                        // its nested tasks, so both levels reach the caller. With toDel null,
                        // neither list grows.
                        foreach (var origT in TargetInstance.JobTasks)
                        {
                            var newT = SourceInstance.JobTasks.FirstOrDefault(x => x.Id == origT.Id);
                            if (newT == null)
                            {
                                if (toDel != null)
                                {
                                    toDel.Add(origT);
                                    taskToDel.AddRange(origT.Tasks);
                                }
                            }
                        }

                        if (toDel != null)
                            foreach (var or in toDel)
                                TargetInstance.JobTasks.Remove(or);
                    }
                    else
                    {
                        TargetInstance.JobTasks = SourceInstance.JobTasks;
                        result = true;
                    }
                }
                else
                {
                    // The source has no job tasks. Every target job task goes to toDel, then the
                    // nested tasks of each entry in toDel go to taskToDel, including entries the
                    // caller had already put in toDel.
                    if (TargetInstance.JobTasks != null && TargetInstance.JobTasks.Count > 0)
                    {
                        if (toDel != null) toDel.AddRange(TargetInstance.JobTasks);
                        if (toDel != null)
                            foreach (var woJobTask in toDel)
                                taskToDel.AddRange(woJobTask.Tasks);
                        TargetInstance.JobTasks.Clear();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Meters have no single key: a target meter matches a source meter only when both RefAsset
        /// and RefMeter are equal. Example: source (asset 5, meter 1) and target (asset 5, meter 2)
        /// do not match, so the first is added and the second is queued for removal.
        /// </summary>
        public bool MetersSync(WorkOrder sourceInstance, WorkOrder targetInstance,
            List<WOMeter> toDel)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;

            var result = false;

            if (this.SourceInstance != null)
            {
                if (SourceInstance.Meters != null && SourceInstance.Meters.Count > 0)
                {
                    if (TargetInstance.Meters != null && TargetInstance.Meters.Count > 0)
                    {
                        foreach (var newT in SourceInstance.Meters)
                        {
                            var origT =
                                TargetInstance.Meters.FirstOrDefault(x =>
                                    x.RefAsset == newT.RefAsset && x.RefMeter == newT.RefMeter);
                            if (origT == null)
                            {
                                result = true;
                                TargetInstance.Meters.Add(newT);
                            }
                            else
                            {
                                // Only a pair matched on both keys is compared. When the pair
                                // differs, it is refreshed through the meter sync service with the
                                // source first.
                                if (!this.woMeterComparisonService.IsEqual(origT, newT))
                                {
                                    result = true;
                                    this.woMeterSyncService.SyncBaseProperties(newT, origT);
                                }
                            }
                        }

                        foreach (var origT in TargetInstance.Meters)
                        {
                            var newT =
                                SourceInstance.Meters.FirstOrDefault(x =>
                                    x.RefAsset == origT.RefAsset && x.RefMeter == origT.RefMeter);
                            if (newT == null)
                            {
                                if (toDel != null)
                                    toDel.Add(origT);
                            }
                        }

                        if (toDel != null)
                            foreach (var or in toDel)
                                TargetInstance.Meters.Remove(or);
                    }
                    else
                    {
                        // The target shares the source's meter collection object from here on.
                        TargetInstance.Meters = SourceInstance.Meters;
                        result = true;
                    }
                }
                else
                {
                    if (TargetInstance.Meters != null && TargetInstance.Meters.Count > 0)
                    {
                        if (toDel != null)
                            toDel.AddRange(TargetInstance.Meters);
                        TargetInstance.Meters.Clear();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Parts are matched on Id. A differing matched WOPart is passed to woPartSyncService,
        /// whose item type is BackOfficeResourcePart; the call compiles only because WOPart
        /// converts implicitly to that type.
        /// </summary>
        public bool PartsSync(WorkOrder sourceInstance, WorkOrder targetInstance, List<WOPart> toDel)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;

            var result = false;

            if (this.SourceInstance != null)
            {
                if (SourceInstance.Parts != null && SourceInstance.Parts.Count > 0)
                {
                    if (TargetInstance.Parts != null && TargetInstance.Parts.Count > 0)
                    {
                        foreach (var newT in SourceInstance.Parts)
                        {
                            var origT = TargetInstance.Parts.FirstOrDefault(x => x.Id == newT.Id);
                            if (origT == null)
                            {
                                result = true;
                                TargetInstance.Parts.Add(newT);
                            }
                            else
                            {
                                if (!this.woPartComparisonService.IsEqual(origT, newT))
                                {
                                    result = true;
                                    this.woPartSyncService.SyncBaseProperties(newT, origT);
                                }
                            }
                        }

                        foreach (var origT in TargetInstance.Parts)
                        {
                            // A part whose Id disappeared from the source is queued. A duplicate
                            // Id in the target is neither updated nor queued while the source
                            // still has that Id.
                            var newT = SourceInstance.Parts.FirstOrDefault(x => x.Id == origT.Id);
                            if (newT == null)
                            {
                                if (toDel != null)
                                    toDel.Add(origT);
                            }
                        }

                        if (toDel != null)
                            foreach (var or in toDel)
                                TargetInstance.Parts.Remove(or);
                    }
                    else
                    {
                        TargetInstance.Parts = SourceInstance.Parts;
                        result = true;
                    }
                }
                else
                {
                    if (TargetInstance.Parts != null && TargetInstance.Parts.Count > 0)
                    {
                        if (toDel != null)
                            toDel.AddRange(TargetInstance.Parts);
                        TargetInstance.Parts.Clear();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same DownloadUrl-keyed merge as FilesSync, applied to RelatedFiles with their
        /// own comparison and sync services. The DownloadUrl acts as identity, so any change to it
        /// replaces the entry instead of updating it.
        /// </summary>
        public bool RelatedFilesSync(WorkOrder sourceInstance, WorkOrder targetInstance, List<WORelatedFile> toDel)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;
            var result = false;
            if (this.SourceInstance != null)
            {
                if (SourceInstance.RelatedFiles != null && SourceInstance.RelatedFiles.Count > 0)
                {
                    if (TargetInstance.RelatedFiles != null && TargetInstance.RelatedFiles.Count > 0)
                    {
                        foreach (var newF in SourceInstance.RelatedFiles)
                        {
                            var origT =
                                TargetInstance.RelatedFiles.FirstOrDefault(x => x.DownloadUrl == newF.DownloadUrl);
                            if (origT == null)
                            {
                                result = true;
                                TargetInstance.RelatedFiles.Add(newF);
                            }
                            else
                            {
                                // The target related file is kept, and the sync service is asked
                                // to copy the source's values onto it.
                                if (!this.woRelatedFileComparisonService.IsEqual(origT, newF))
                                {
                                    result = true;
                                    this.woRelatedFileSyncService.SyncBaseProperties(newF, origT);
                                }
                            }
                        }

                        foreach (var origT in TargetInstance.RelatedFiles)
                        {
                            var newF = SourceInstance.RelatedFiles.FirstOrDefault(x => x.DownloadUrl == origT.DownloadUrl);
                            if (newF == null)
                            {
                                if (toDel != null)
                                    toDel.Add(origT);
                            }
                        }

                        if (toDel != null)
                            foreach (var or in toDel)
                                TargetInstance.RelatedFiles.Remove(or);
                    }
                    else
                    {
                        // The source collection object becomes the target's, so the two work
                        // orders share it afterwards.
                        TargetInstance.RelatedFiles = SourceInstance.RelatedFiles;
                        result = true;
                    }
                }
                else
                {
                    if (TargetInstance.RelatedFiles != null && TargetInstance.RelatedFiles.Count > 0)
                    {
                        if (toDel != null)
                            toDel.AddRange(TargetInstance.RelatedFiles);
                        TargetInstance.RelatedFiles.Clear();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Signatures are also matched on DownloadUrl. A signature present on both sides is
        /// refreshed only when woSignatureComparisonService finds a difference.
        /// </summary>
        public bool SignaturesSync(WorkOrder sourceInstance, WorkOrder targetInstance, List<WOSignature> toDel)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;
            var result = false;
            if (this.SourceInstance != null)
            {
                if (SourceInstance.Signatures != null && SourceInstance.Signatures.Count > 0)
                {
                    if (TargetInstance.Signatures != null && TargetInstance.Signatures.Count > 0)
                    {
                        foreach (var newF in SourceInstance.Signatures)
                        {
                            var origT = TargetInstance.Signatures.FirstOrDefault(x=>x.DownloadUrl==newF.DownloadUrl);
                            if (origT == null)
                            {
                                result = true;
                                TargetInstance.Signatures.Add(newF);
                            }
                            else
                            {
                                if (!this.woSignatureComparisonService.IsEqual(origT, newF))
                                {
                                    result = true;
                                    this.woSignatureSyncService.SyncBaseProperties(newF, origT);
                                }
                            }
                        }

                        foreach (var origT in TargetInstance.Signatures)
                        {
                            var newF = SourceInstance.Signatures.FirstOrDefault(x => x.DownloadUrl == origT.DownloadUrl);
                            if (newF == null)
                            {
                                if (toDel != null)
                                    toDel.Add(origT);
                            }
                        }

                        if (toDel != null)
                            foreach (var or in toDel)
                                TargetInstance.Signatures.Remove(or);
                    }
                    else
                    {
                        // The target's Signatures now refers to the same collection object as the
                        // source's.
                        TargetInstance.Signatures = SourceInstance.Signatures;
                        result = true;
                    }
                }
                else
                {
                    if (TargetInstance.Signatures != null && TargetInstance.Signatures.Count > 0)
                    {
                        if (toDel != null)
                            toDel.AddRange(TargetInstance.Signatures);
                        TargetInstance.Signatures.Clear();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Overrides the base hook. It copies the work order's own fields from source to target,
        /// then reconciles every child collection, passing each step the matching list on
        /// syncResult. It returns true whenever the source is non-null, whatever the child steps
        /// report, and false for a null source, leaving the target untouched. syncResult must be
        /// non-null in the non-null case, because its lists are read without a check.
        /// </summary>
        public override bool SyncBaseProperties(WorkOrder sourceInstance, WorkOrder targetInstance, WorkOrderSyncItemResult syncResult)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;

            if (this.SourceInstance != null)
            {
                // Scalar fields, Id included, are overwritten without any comparison, so a target
                // whose fields already match is still rewritten.
                TargetInstance.Id = SourceInstance.Id;
                TargetInstance.Code = SourceInstance.Code;
                TargetInstance.Title = SourceInstance.Title;
                TargetInstance.Comment = SourceInstance.Comment;
                TargetInstance.DueStartDate = SourceInstance.DueStartDate;
                TargetInstance.RefType = SourceInstance.RefType;
                TargetInstance.RefTechnology = SourceInstance.RefTechnology;
                TargetInstance.RefState = SourceInstance.RefState;
                TargetInstance.RefPriority = SourceInstance.RefPriority;
                TargetInstance.RefAsset = SourceInstance.RefAsset;
                TargetInstance.RefComponent = SourceInstance.RefComponent;
                TargetInstance.AssetId = SourceInstance.AssetId;
                TargetInstance.AssetCode = SourceInstance.AssetCode;
                TargetInstance.ComponentName = SourceInstance.ComponentName;
                TargetInstance.IssuerFirstName = SourceInstance.IssuerFirstName;
                TargetInstance.IssuerLastName = SourceInstance.IssuerLastName;
                TargetInstance.AssetTree = SourceInstance.AssetTree;
                TargetInstance.ComponentTree = SourceInstance.ComponentTree;
                TargetInstance.AssetPlaceName = SourceInstance.AssetPlaceName;
                TargetInstance.RefBody = SourceInstance.RefBody;

                // Each child method of this class resets SourceInstance and TargetInstance to the
                // same two objects passed here. The calls below use the parameters directly rather
                // than those properties.
                this.TasksSync(sourceInstance, targetInstance, syncResult.TasksToDel);
                // The target's WR decides whether the report step runs. The step is passed
                // the target's WR, which is the one being updated.
                if (targetInstance.WR != null)
                {
                    this.workOrderToWorkReportSyncService.TasksSync(sourceInstance, targetInstance.WR, syncResult.RTasksToDel);
                }

                // Job tasks are the only step that takes three lists from syncResult: whole job
                // tasks, their nested tasks and their files.
                this.JobTasksSync(sourceInstance, targetInstance, syncResult.JobTasksToDel, syncResult.JobTaskTasksToDel, syncResult.JobTaskFilesToDel);
                if (targetInstance.WR != null)
                {
                    // The report's job-task step gets its own pair of lists, so removals on the WR
                    // are kept apart from those on the work order.
                    this.workOrderToWorkReportSyncService.JobTasksSync(sourceInstance, targetInstance.WR, syncResult.RJobTasksToDel, syncResult.RJobTaskTasksToDel);
                }

                // Meter removals go to WoMeterToDel for the work order and to WrMeterToDel for its
                // report.
                this.MetersSync(sourceInstance, targetInstance, syncResult.WoMeterToDel);
                if (targetInstance.WR != null)
                {
                    this.workOrderToWorkReportSyncService.MetersSync(sourceInstance, targetInstance.WR, syncResult.WrMeterToDel);
                }

                // From here on, the collections have no work-report counterpart; only the work
                // order itself is merged for them.
                this.FilesSync(sourceInstance, targetInstance, syncResult.FilesToDel);

                this.RelatedFilesSync(sourceInstance, targetInstance, syncResult.RelatedFilesToDel);

                this.SignaturesSync(sourceInstance, targetInstance, syncResult.SignatureToDel);

                this.AuthorizedStatesSync(sourceInstance, targetInstance, syncResult.AuthStatesToDel);

                this.UsersInLinesSync(sourceInstance, targetInstance, syncResult.UserInLinesToDel);

                this.PartsSync(sourceInstance, targetInstance, syncResult.PartsToDel);

                this.TechniciansSync(sourceInstance, targetInstance, syncResult.TechniciansToDel);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Tasks are matched on Id. Example: source Ids {1, 2} and target Ids {2, 3}. Task 1 is
        /// added and sets the result to true. Task 2 is copied only if woTaskComparisonService
        /// finds a difference. Task 3 goes to toDel and is removed, leaving target {2, 1}.
        /// </summary>
        public bool TasksSync(WorkOrder sourceInstance, WorkOrder targetInstance, List<WOTask> toDel)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;

            var result = false;

            if (this.SourceInstance != null)
            {
                if (SourceInstance.Tasks != null && SourceInstance.Tasks.Count > 0)
                {
                    if (TargetInstance.Tasks != null && TargetInstance.Tasks.Count > 0)
                    {
                        foreach (var newT in SourceInstance.Tasks)
                        {
                            // Only the first target task with a given Id is considered. A later
                            // duplicate with the same Id is never compared or updated.
                            var origT = TargetInstance.Tasks.FirstOrDefault(x => x.Id == newT.Id);
                            if (origT == null)
                            {
                                result = true;
                                TargetInstance.Tasks.Add(newT);
                            }
                            else
                            {
                                if (!this.woTaskComparisonService.IsEqual(origT, newT))
                                {
                                    result = true;
                                    this.woTaskSyncService.SyncBaseProperties(newT, origT);
                                }
                            }
                        }

                        foreach (var origT in TargetInstance.Tasks)
                        {
                            // Tasks added in the first pass find themselves in the source and are
                            // not queued. With toDel null, task 3 in the example stays in the
                            // target.
                            var newT = SourceInstance.Tasks.FirstOrDefault(x => x.Id == origT.Id);
                            if (newT == null)
                            {
                                if (toDel != null)
                                    toDel.Add(origT);
                            }
                        }

                        if (toDel != null)
                            foreach (var or in toDel)
                                TargetInstance.Tasks.Remove(or);
                    }
                    else
                    {
                        // The target takes the source's task collection object itself, so the two
                        // work orders share it afterwards.
                        TargetInstance.Tasks = SourceInstance.Tasks;
                        result = true;
                    }
                }
                else
                {
                    if (TargetInstance.Tasks != null && TargetInstance.Tasks.Count > 0)
                    {
                        if (toDel != null)
                            toDel.AddRange(TargetInstance.Tasks);
                        TargetInstance.Tasks.Clear();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Technicians are matched on Id. A matched technician is refreshed through
        /// woTechnicianSyncService only when woTechnicianComparisonService reports a difference.
        /// </summary>
        public bool TechniciansSync(WorkOrder sourceInstance, WorkOrder targetInstance, List<WOTechnician> toDel)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;

            var result = false;

            if (this.SourceInstance != null)
            {
                if (SourceInstance.Technicians != null && SourceInstance.Technicians.Count > 0)
                {
                    if (TargetInstance.Technicians != null && TargetInstance.Technicians.Count > 0)
                    {
                        foreach (var newT in SourceInstance.Technicians)
                        {
                            var origT = TargetInstance.Technicians.FirstOrDefault(x => x.Id == newT.Id);
                            if (origT == null)
                            {
                                result = true;
                                TargetInstance.Technicians.Add(newT);
                            }
                            else
                            {
                                if (!this.woTechnicianComparisonService.IsEqual(origT, newT))
                                {
                                    result = true;
                                    this.woTechnicianSyncService.SyncBaseProperties(newT, origT);
                                }
                            }
                        }

                        foreach (var origT in TargetInstance.Technicians)
                        {
                            // A technician whose Id no longer appears in the source is queued and,
                            // when toDel is given, removed below.
                            var newT = SourceInstance.Technicians.FirstOrDefault(x => x.Id == origT.Id);
                            if (newT == null)
                            {
                                if (toDel != null)
                                    toDel.Add(origT);
                            }
                        }

                        if (toDel != null)
                            foreach (var or in toDel)
                                TargetInstance.Technicians.Remove(or);
                    }
                    else
                    {
                        TargetInstance.Technicians = SourceInstance.Technicians;
                        result = true;
                    }
                }
                else
                {
                    if (TargetInstance.Technicians != null && TargetInstance.Technicians.Count > 0)
                    {
                        if (toDel != null)
                            toDel.AddRange(TargetInstance.Technicians);
                        TargetInstance.Technicians.Clear();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Users in lines are matched on RefUser and, like authorized states, are only added or
        /// removed. A matched target entry keeps its own object and values even when the source
        /// entry differs in other properties, so the result is true only for additions or a
        /// whole-list copy.
        /// </summary>
        public bool UsersInLinesSync(WorkOrder sourceInstance, WorkOrder targetInstance, List<UserInWosLine> toDel)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;
            var result = false;
            if (this.SourceInstance != null)
            {
                if (SourceInstance.UsersInLines != null && SourceInstance.UsersInLines.Count > 0)
                {
                    if (TargetInstance.UsersInLines != null && TargetInstance.UsersInLines.Count > 0)
                    {
                        foreach (var newUs in SourceInstance.UsersInLines)
                        {
                            var origUs =
                                TargetInstance.UsersInLines.FirstOrDefault(x => x.RefUser == newUs.RefUser);
                            if (origUs == null)
                            {
                                result = true;
                                TargetInstance.UsersInLines.Add(newUs);
                            }
                        }

                        foreach (var origUs in TargetInstance.UsersInLines)
                        {
                            // The target is walked after additions, so only users whose RefUser is
                            // absent from the source are queued.
                            var newUs = SourceInstance.UsersInLines.FirstOrDefault(x => x.RefUser == origUs.RefUser);
                            if (newUs == null)
                            {
                                if (toDel != null)
                                    toDel.Add(origUs);
                            }
                        }

                        if (toDel != null)
                            foreach (var or in toDel)
                                TargetInstance.UsersInLines.Remove(or);
                    }
                    else
                    {
                        TargetInstance.UsersInLines = SourceInstance.UsersInLines;
                        result = true;
                    }
                }
                else
                {
                    // An empty source empties the target's users in lines, queues them when toDel
                    // is given, and still returns false.
                    if (TargetInstance.UsersInLines != null && TargetInstance.UsersInLines.Count > 0)
                    {
                        if (toDel != null)
                            toDel.AddRange(TargetInstance.UsersInLines);
                        TargetInstance.UsersInLines.Clear();
                    }
                }
            }

            return result;
        }
    }
}
