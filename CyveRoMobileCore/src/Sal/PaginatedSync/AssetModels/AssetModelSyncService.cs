/*
 * Copies back-office asset model data onto a local target: Id, Name and BrandId, with null turned
 * into an empty string, then the Bodies list reconciled by BodyId. SyncBaseProperties stores the
 * pair in the inherited SourceInstance and TargetInstance, which SyncAssetModelBodies reads.
 * Target bodies missing from the source go into the result's ToDeleteBodies.
 */
using CyveRo.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetModels
{
    public class AssetModelSyncService : SyncWithChildsService<BackOfficeAssetModel, AssetModelSyncItemResult>
    {
        public override bool SyncBaseProperties(BackOfficeAssetModel sourceInstance, BackOfficeAssetModel targetInstance, AssetModelSyncItemResult syncResult)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // A null source returns false and changes nothing; a non-null source with a null
            // target throws NullReferenceException.
            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id ?? string.Empty;
                TargetInstance.Name = SourceInstance.Name ?? string.Empty;
                TargetInstance.BrandId = SourceInstance.BrandId ?? string.Empty;
                // The body step's change flag is discarded, so any non-null source returns true.
                SyncAssetModelBodies(syncResult.ToDeleteBodies);
                return true;
            }

            return false;
        }

        private bool SyncAssetModelBodies(List<BackOfficeAssetModelBody> toDel)
        {
            if (toDel == null)
                throw new ArgumentNullException(nameof(toDel));

            // Null lists become empty ones on both sides, which also alters the source object.
            TargetInstance.Bodies = TargetInstance.Bodies ?? new List<BackOfficeAssetModelBody>();
            SourceInstance.Bodies = SourceInstance.Bodies ?? new List<BackOfficeAssetModelBody>();

            bool hasChanges = false;

            if (SourceInstance.Bodies.Count > 0)
            {
                if (TargetInstance.Bodies.Count > 0)
                {
                    // Example: target {A,B}, source {A,C}: C is added, then B has no source match,
                    // goes into toDel and is removed, leaving {A,C}.
                    foreach (var newBody in SourceInstance.Bodies)
                    {
                        var f = TargetInstance.Bodies.FirstOrDefault(x => x.BodyId == newBody.BodyId);
                        if (f == null)
                        {
                            hasChanges = true;
                            TargetInstance.Bodies.Add(newBody);
                        }
                    }

                    foreach (var origBody in TargetInstance.Bodies)
                    {
                        var f = SourceInstance.Bodies.FirstOrDefault(x => x.BodyId == origBody.BodyId);
                        if (f == null)
                            toDel.Add(origBody);
                    }

                    // Walks all of toDel, including bodies it held before this call; removing one
                    // absent from the target does nothing.
                    foreach (var item in toDel)
                        TargetInstance.Bodies.Remove(item);

                }
                else
                {
                    // The target takes the source's list object itself, not a copy.
                    TargetInstance.Bodies = SourceInstance.Bodies;
                    hasChanges = true;
                }
            }
            else
            {
                if (TargetInstance.Bodies != null && TargetInstance.Bodies.Count != 0)
                {
                    if (toDel != null)
                        toDel.AddRange(TargetInstance.Bodies);
                    TargetInstance.Bodies.Clear();
                }
            }
            // Only added bodies set hasChanges; removals alone return false.
            return hasChanges;
        }
    }
}
