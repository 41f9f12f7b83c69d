/*
 * Copies a back-office technician onto a local one and reconciles their bodies by RefBody.
 * SyncBaseProperties stores both arguments in the inherited SourceInstance and TargetInstance,
 * then copies Id, FirstName and LastName, turning null into an empty string. It then calls
 * SyncTechnicianBodies, which adds source bodies missing on the target and moves target bodies
 * absent from the source into the result's ToDeleteBodies, which SaveSyncResult later deletes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Technicians
{
    public class TechnicianSyncService : SyncWithChildsService<BackOfficeTechnician, TechnicianSyncItemResult>
    {
        public override bool SyncBaseProperties(BackOfficeTechnician sourceInstance, BackOfficeTechnician targetInstance, TechnicianSyncItemResult syncResult)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // A null source returns false without touching the target or the result; otherwise
            // true is returned whether or not any body changed.
            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id ?? string.Empty;
                TargetInstance.FirstName = SourceInstance.FirstName ?? string.Empty;
                TargetInstance.LastName = SourceInstance.LastName ?? string.Empty;

                SyncTechnicianBodies(syncResult.ToDeleteBodies);

                return true;
            }

            return false;
        }

        private bool SyncTechnicianBodies(List<BackOfficeTechnicianBody> toDel)
        {
            if (toDel == null)
                throw new ArgumentNullException(nameof(toDel));

            // Both lists are made non-null first, which also replaces a null list on the source
            // object itself.
            TargetInstance.Bodies = TargetInstance.Bodies ?? new List<BackOfficeTechnicianBody>();
            SourceInstance.Bodies = SourceInstance.Bodies ?? new List<BackOfficeTechnicianBody>();

            var needToUpdate = false;
            BackOfficeTechnicianBody originalBody, newBody;
            if (SourceInstance.Bodies.Count > 0)
            {
                if (TargetInstance.Bodies.Count > 0)
                {
                    // Example: target A, B and source B, C; C is added, giving A, B, C, then A is
                    // found missing from the source, queued in toDel and removed, leaving B, C.
                    foreach (var sourceBody in SourceInstance.Bodies)
                    {
                        originalBody = TargetInstance.Bodies.FirstOrDefault(x => x.RefBody == sourceBody.RefBody);
                        if (originalBody == null)
                        {
                            needToUpdate = true;
                            TargetInstance.Bodies.Add(sourceBody);
                        }
                    }

                    foreach (var originBody in TargetInstance.Bodies)
                    {
                        newBody = SourceInstance.Bodies.FirstOrDefault(x => x.RefBody == originBody.RefBody);
                        if (newBody == null)
                            toDel.Add(originBody);
                    }
                    // Removal runs after the scan because removing from TargetInstance.Bodies
                    // inside its own foreach would throw InvalidOperationException.
                    foreach (var body in toDel)
                        TargetInstance.Bodies.Remove(body);
                }
                else
                {
                    // With an empty target the source list object itself is assigned, so both
                    // instances then share one list.
                    TargetInstance.Bodies = SourceInstance.Bodies;
                    needToUpdate = true;
                }
            }
            else
            {
                // An empty source clears the target and sends all of its bodies to toDel;
                // needToUpdate stays false on this path.
                if (TargetInstance.Bodies != null && TargetInstance.Bodies.Count != 0)
                {
                    toDel?.AddRange(TargetInstance.Bodies);
                    TargetInstance.Bodies.Clear();
                }
            }
            return needToUpdate;
        }
    }
}
