/*
 * Copies a back-office recipient onto a target recipient and reconciles its bodies by RefBody.
 * SyncBaseProperties sets the shared SourceInstance and TargetInstance and copies the scalar
 * fields. It then calls SyncRecipientBodies, which reads those same instances and appends removed
 * bodies to the result's ToDeleteBodies list.
 */
using CyveRo.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Recipients
{
    public class RecipientSyncService
        : SyncWithChildsService<BackOfficeRecipient, RecipientSyncItemResult>
    {
        public override bool SyncBaseProperties(BackOfficeRecipient sourceInstance, BackOfficeRecipient targetInstance, RecipientSyncItemResult syncResult)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // A null source returns false before the target is touched.
            if (SourceInstance == null)
                return false;

            // Null source values become empty strings, so the target never receives null for these
            // fields.
            TargetInstance.Id = SourceInstance.Id ?? string.Empty;
            TargetInstance.FirstName = SourceInstance.FirstName ?? string.Empty;
            TargetInstance.LastName = SourceInstance.LastName ?? string.Empty;

            SyncRecipientBodies(syncResult.ToDeleteBodies);

            return true;
        }
        bool SyncRecipientBodies(List<BackOfficeRecipientBody> toDel)
        {
            if (toDel == null)
                throw new ArgumentNullException(nameof(toDel));

            // Null lists are replaced with empty ones so the count checks below work. This can
            // also assign a new list to the source.
            TargetInstance.Bodies = TargetInstance.Bodies ?? new List<BackOfficeRecipientBody>();
            SourceInstance.Bodies = SourceInstance.Bodies ?? new List<BackOfficeRecipientBody>();

            bool bodyUpdated = false;

            if (SourceInstance.Bodies.Count > 0)
            {
                if (TargetInstance.Bodies.Count > 0)
                {
                    // Example: target RefBody {1,2} and source {2,3}. Body 3 is added, body 1 goes
                    // to toDel and is removed, which leaves {2,3} and returns true.
                    foreach (var newRecBody in SourceInstance.Bodies)
                    {
                        var oldRec = TargetInstance.Bodies
                            .FirstOrDefault(x => x.RefBody == newRecBody.RefBody);

                        if (oldRec == null)
                        {
                            bodyUpdated = true;
                            TargetInstance.Bodies.Add(newRecBody);
                        }
                    }

                    foreach (var origRecBody in TargetInstance.Bodies)
                    {
                        var newRec = SourceInstance.Bodies
                            .FirstOrDefault(x => x.RefBody == origRecBody.RefBody);

                        if (newRec == null)
                            toDel.Add(origRecBody);
                    }

                    foreach(var d in toDel)
                        TargetInstance.Bodies.Remove(d);
                }
                else 
                {
                    // The target takes the source's list object itself, not a copy.
                    TargetInstance.Bodies = SourceInstance.Bodies;
                    bodyUpdated = true;
                }
            }
            else
            {
                // With no source bodies, every target body is queued for deletion and the target
                // list is emptied; this path returns false.
                if (TargetInstance.Bodies != null && TargetInstance.Bodies.Count > 0)
                {
                    toDel?.AddRange(TargetInstance.Bodies);
                    TargetInstance.Bodies.Clear();
                }

            }
            // The result is true only when bodies were added or the list was replaced; removals
            // alone leave it false.
            return bodyUpdated;
        }
    }
}
