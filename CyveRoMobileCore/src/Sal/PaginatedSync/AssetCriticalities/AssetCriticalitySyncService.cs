/*
 * Merges a back-office asset criticality into a local target. SyncBaseProperties records both
 * instances in the shared SourceInstance and TargetInstance, then copies Id, Code, Name,
 * PriorityId and Color. The string fields fall back to an empty string when null; Color is copied
 * as it is. The Bodies lists are then merged by BodyId: new source bodies are added, and target
 * bodies missing from the source go into the result's ToDeleteBodies.
 * AssetCriticalityPaginatedSyncService.SaveSyncResult later deletes those through
 * DeleteItemsAsync.
 */
using CyveRo.Mobile.Core.Models;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetCriticalities
{
    public class AssetCriticalitySyncService : SyncWithChildsService<BackOfficeAssetCriticality, AssetCriticalitySyncItemResult>
    {
        public override bool SyncBaseProperties(BackOfficeAssetCriticality sourceInstance, BackOfficeAssetCriticality targetInstance, AssetCriticalitySyncItemResult syncResult)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // Returns false for a null source before touching the target. The target itself is not
            // checked for null.
            if (SourceInstance == null)
                return false;

            TargetInstance.Id = SourceInstance.Id ?? string.Empty;
            TargetInstance.Code = SourceInstance.Code ?? string.Empty;
            TargetInstance.Name = SourceInstance.Name ?? string.Empty;
            TargetInstance.PriorityId = SourceInstance.PriorityId ?? string.Empty;
            TargetInstance.Color = SourceInstance.Color;

            // The merge's modification flag is ignored; any non-null source makes this method
            // return true.
            SyncAssetCriticalityBodies(syncResult.ToDeleteBodies);
            return true;
        }

        private bool SyncAssetCriticalityBodies(List<BackOfficeAssetCriticalityBody> toDel)
        {

            // A null toDel throws here, before either Bodies list is changed.
            if (toDel == null) throw new ArgumentNullException(nameof(toDel));
            // Both Bodies lists are made non-null, so the branches below can use Count without
            // null checks.
            TargetInstance.Bodies = TargetInstance.Bodies ?? new List<BackOfficeAssetCriticalityBody>();
            SourceInstance.Bodies = SourceInstance.Bodies ?? new List<BackOfficeAssetCriticalityBody>();

            bool modifications = false;

            if (SourceInstance.Bodies.Count > 0)
            {
                if (TargetInstance.Bodies.Count > 0)
                {

                    // Example: source {A,C}, target {A,B}. C is added, giving {A,B,C}; B is not in
                    // the source, so it is queued in toDel and removed, leaving {A,C}.
                    foreach (var newBody in SourceInstance.Bodies)
                    {
                        var bodyFound = TargetInstance.Bodies.FirstOrDefault(x => x.BodyId == newBody.BodyId);

                        if (bodyFound == null)
                        {
                            modifications = true;
                            TargetInstance.Bodies.Add(newBody);
                        }
                        continue;
                    }

                    foreach (var origBody in TargetInstance.Bodies)
                    {

                        var deletedBody = SourceInstance.Bodies.FirstOrDefault(x => x.BodyId == origBody.BodyId);
                        if (deletedBody == null)
                            toDel.Add(origBody);
                    }

                    // Removal waits until the scan above has finished, so the target list is never
                    // changed while it is being enumerated.
                    foreach (var remItm in toDel)
                        TargetInstance.Bodies.Remove(remItm);
                }
                else
                {
                    // When the target has no bodies, it takes the source's list object itself
                    // rather than a copy.
                    TargetInstance.Bodies = SourceInstance.Bodies;
                    modifications = true;
                }
            }
            else
            {
                // With no source bodies, every target body is queued for deletion and the target
                // is emptied; this path does not set modifications.
                if (TargetInstance.Bodies != null && TargetInstance.Bodies.Count > 0)
                {
                    toDel?.AddRange(TargetInstance.Bodies);
                    TargetInstance.Bodies.Clear();
                }
            }

            return modifications;
        }
    }
}
