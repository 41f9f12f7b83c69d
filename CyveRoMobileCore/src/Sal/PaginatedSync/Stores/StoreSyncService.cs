/*
 * Copies a back-office store onto its local target. Id, Code and Name are copied, with null turned
 * into an empty string, and then the body list is reconciled by RefBody. Bodies missing from the
 * source are appended to the result's ToDeleteBodies and removed from the target.
 * SyncBaseProperties returns true whenever the source is not null, and false otherwise.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Stores
{
    public class StoreSyncService : SyncWithChildsService<BackOfficeStore, StoreSyncItemResult>
    {
        public override bool SyncBaseProperties(BackOfficeStore sourceInstance, BackOfficeStore targetInstance, StoreSyncItemResult syncResult)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id ?? string.Empty;
                TargetInstance.Code = SourceInstance.Code ?? string.Empty;
                TargetInstance.Name = SourceInstance.Name ?? string.Empty;
                // The bool returned by the body reconciliation is not used here, so the result
                // stays true even when no body changed.
                SyncStoreBodies(syncResult.ToDeleteBodies);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fills toDel with target bodies absent from the source and edits TargetInstance.Bodies in
        /// place. It returns true only when bodies were added or the whole list was replaced;
        /// removals are reported through toDel only.
        /// </summary>
        private bool SyncStoreBodies(List<BackOfficeStoreBody> toDel)
        {
            if (toDel == null)
                throw new ArgumentNullException(nameof(toDel));

            // Null lists on both instances are replaced with empty ones, so the source store also
            // gets an empty list written back.
            TargetInstance.Bodies = TargetInstance.Bodies ?? new List<BackOfficeStoreBody>();
            SourceInstance.Bodies = SourceInstance.Bodies ?? new List<BackOfficeStoreBody>();
            bool changed = false;

            if (SourceInstance.Bodies.Count > 0)
            {
                if (TargetInstance.Bodies.Count > 0)
                {
                    foreach (var newBody in SourceInstance.Bodies)
                    {
                        BackOfficeStoreBody body = TargetInstance.Bodies.FirstOrDefault(x => x.RefBody == newBody.RefBody);
                        if (body == null)
                        {
                            changed = true;
                            TargetInstance.Bodies.Add(newBody);
                        }
                    }

                    // This scan runs after the adds, so newly added bodies are found in the source
                    // and kept. For example, target A,B with source B,C first becomes A,B,C, then
                    // A goes to toDel, leaving B,C with changed true.
                    foreach (var origBody in TargetInstance.Bodies)
                    {
                        BackOfficeStoreBody body = SourceInstance.Bodies.FirstOrDefault(x => x.RefBody == origBody.RefBody);
                        if (body == null)
                            toDel.Add(origBody);
                    }

                    // Removal happens after enumeration, because removing from the list inside the
                    // foreach above would throw InvalidOperationException.
                    foreach (var delBody in toDel)
                        TargetInstance.Bodies.Remove(delBody);
                }
                else
                {
                    // The target now shares the source's list instance, so later edits to either
                    // list show in both.
                    TargetInstance.Bodies = SourceInstance.Bodies;
                    changed = true;
                }
            }
            else
            {
                // With an empty source, every target body is queued for deletion and the list is
                // cleared, yet changed stays false.
                if (TargetInstance.Bodies != null && TargetInstance.Bodies.Count > 0)
                {
                    if (toDel != null)
                        toDel.AddRange(TargetInstance.Bodies);
                    TargetInstance.Bodies.Clear();
                }
            }

            return changed;
        }
    }
}
