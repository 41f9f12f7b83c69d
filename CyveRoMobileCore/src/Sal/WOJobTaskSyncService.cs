/*
 * Keeps a work-order job task in step with another. SyncBaseProperties copies code, description
 * and id and rebuilds the target's task list from the source's job tasks. FilesSync merges
 * attached files by download URL, reporting removed files through the caller's list and using the
 * injected file service on matched pairs. SyncBaseProperties reports whether a copy ran, while
 * FilesSync reports whether the target's files changed.
 */
using System.Collections.Generic;
using System.Linq;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class WOJobTaskSyncService : JobTaskSyncService<WOJobTask>, IWOJobTaskSyncService
    {
        /// <summary>
        /// Called with each matched file pair; a false result marks that pair as changed.
        /// </summary>
        private readonly ISyncService<WOJobTaskFile> woJobTaskFileComparisonService;

        public WOJobTaskSyncService(ISyncService<WOJobTaskFile> woJobTaskFileComparisonService)
        {
            this.woJobTaskFileComparisonService = woJobTaskFileComparisonService;
        }

        /// <summary>
        /// Returns true when any file was added, removed or reported different. For example, source
        /// URLs A,B against target A,C adds B, compares A, then lists C in toDel and removes it.
        /// </summary>
        public bool FilesSync(WOJobTask sourceInstance, WOJobTask targetInstance, List<WOJobTaskFile> toDel)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            var res = false;

            if (SourceInstance != null)
            {
                if (SourceInstance.Files != null && SourceInstance.Files.Count > 0)
                {
                    if (TargetInstance.Files != null && TargetInstance.Files.Count > 0)
                    {
                        // Adds source files missing from the target. When URLs repeat, only the
                        // first target file with that URL is matched.
                        foreach (var newF in SourceInstance.Files)
                        {

                            var oldF = TargetInstance.Files.FirstOrDefault(x => x.DownloadUrl == newF.DownloadUrl);
                            if (oldF == null)
                            {
                                res = true;

                                TargetInstance.Files.Add(newF);
                            }
                            else
                            {
                                // On false, the same service is called again with the arguments
                                // swapped.
                                if (!woJobTaskFileComparisonService.SyncBaseProperties(newF, oldF))
                                {
                                    res = true;

                                    woJobTaskFileComparisonService.SyncBaseProperties(oldF, newF);
                                }
                            }
                        }

                        // Runs after the adds, so newly added files find their match and are not
                        // listed for deletion.
                        foreach (var origF in TargetInstance.Files)
                        {
                            var newF = SourceInstance.Files.FirstOrDefault(x => x.DownloadUrl == origF.DownloadUrl);

                            if (newF == null && toDel != null)
                            {
                                toDel.Add(origF);
                            }
                        }

                        if (toDel != null)
                        {
                            // Entries the caller had already put in toDel are also removed from
                            // the target if present, and each removal counts as a change.
                            foreach (var bt in toDel)
                                if (TargetInstance.Files.Remove(bt))
                                    res = true;
                        }
                    }
                    else
                    {
                        // With no target files, the target takes the source's collection as a
                        // whole and nothing is added to toDel.
                        TargetInstance.Files = SourceInstance.Files;

                        res = true;
                    }
                }
                else
                {
                    // An empty or null source list empties the target.
                    if (TargetInstance.Files != null && TargetInstance.Files.Count > 0)
                    {
                        // A null toDel still clears the target; the removed files are just not
                        // reported.
                        if (toDel != null)
                            toDel.AddRange(TargetInstance.Files);

                        TargetInstance.Files.Clear();
                        res = true;
                    }
                }
            }

            return res;
        }

        public override bool SyncBaseProperties(WOJobTask sourceInstance, WOJobTask targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                targetInstance.Code = sourceInstance.Code;
                targetInstance.Description = sourceInstance.Description;
                targetInstance.Id = sourceInstance.Id;

                // Previous target tasks are replaced, not merged, and the source's JobTasks must
                // be non-null.
                targetInstance.Tasks = new List<WOJobTaskTask>();
                foreach (var origT in sourceInstance.JobTasks)
                {
                    // Each new task takes RefWO and JobId from the parent source job task and its
                    // other fields from the matching source task entry.
                    targetInstance.Tasks.Add(new WOJobTaskTask(){
                        RefWO = sourceInstance.RefWO,
                        ChoiceValue = origT.ChoiceValue,
                        Title = origT.Title,
                        Description = origT.Description,
                        Comment = origT.Comment,
                        Duration = origT.Duration,
                        Id = origT.Id,
                        JobId = sourceInstance.Id,
                        Position = origT.Position,
                        DisplayablePosition = origT.DisplayablePosition,
                        TaskType = origT.TaskType,
                        MeasureId = origT.MeasureId,
                        MeasureValue = origT.MeasureValue,
                        MeterId = origT.MeterId,
                        MeterValue = origT.MeterValue,
                        NotFeasible = origT.NotFeasible,
                        ReadingDateTime = origT.ReadingDateTime,
                });
                }
                // True means only that the copy ran, not that anything differed.
                return true;
            }
            return false;
        }
    }
}
