/*
 * Copies an issuer's name fields from a source record onto a target record and reconciles the
 * target's bodies, matched by RefBody. Bodies that must go are recorded in the sync result's
 * ToDeleteBodies. SyncBaseProperties sets the inherited SourceInstance and TargetInstance that
 * SyncIssuerBodies reads, so that call must come first.
 */
using CyveRo.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Issuers
{
    public class IssuerSyncService : SyncWithChildsService<BackOfficeIssuer, IssuerSyncItemResult>
    {
        /// <summary>
        /// Returns true whenever the source is non-null, whether or not anything changed; in that
        /// case the target must also be non-null. Null source strings become empty strings.
        /// </summary>
        public override bool SyncBaseProperties(BackOfficeIssuer sourceInstance, BackOfficeIssuer targetInstance, IssuerSyncItemResult syncResult)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id ?? String.Empty;
                TargetInstance.FirstName = SourceInstance.FirstName ?? String.Empty;
                TargetInstance.LastName = SourceInstance.LastName ?? String.Empty;

                SyncIssuerBodies(syncResult.ToDeleteBodies);

                return true;
            }

            return false;
        }

        /// <summary>
        /// A null list on either side is replaced by an empty one, which also changes the source. A
        /// removal alone leaves hasChanged false: source [R1] against target [R1, R3] puts R3 in
        /// toDel and returns false.
        /// </summary>
        private bool SyncIssuerBodies(List<BackOfficeIssuerBody> toDel)
        {
            if (toDel == null)
                throw new ArgumentNullException("toDel");

            TargetInstance.Bodies = TargetInstance.Bodies ?? new List<BackOfficeIssuerBody>();
            SourceInstance.Bodies = SourceInstance.Bodies ?? new List<BackOfficeIssuerBody>();

            bool hasChanged = false;

            if (SourceInstance.Bodies.Count > 0)
            {
                if (TargetInstance.Bodies.Count > 0)
                {
                    // Check if Source have news bodies
                    foreach (BackOfficeIssuerBody newBody in SourceInstance.Bodies)
                    {
                        // Missing bodies are added as the source's own objects. Example: source
                        // [R1, R2] and target [R2, R3] adds R1, then R3 goes to toDel and is
                        // removed, leaving [R2, R1].
                        BackOfficeIssuerBody exists = TargetInstance.Bodies
                            .FirstOrDefault(x => x.RefBody == newBody.RefBody);

                        if (exists == null)
                        {
                            hasChanged = true;
                            TargetInstance.Bodies.Add(newBody);
                        }
                    }

                    // Check if Source no longer have old bodies
                    foreach (BackOfficeIssuerBody origBody in TargetInstance.Bodies)
                    {
                        BackOfficeIssuerBody exists = SourceInstance.Bodies
                            .FirstOrDefault(x => x.RefBody == origBody.RefBody);

                        if (exists == null)
                            toDel.Add(origBody);
                    }

                    // Every entry of toDel is removed, including any it already held before this
                    // call; List.Remove ignores entries the target lacks.
                    foreach (BackOfficeIssuerBody delBody in toDel)
                        TargetInstance.Bodies.Remove(delBody);
                }
                else
                {
                    // The target now shares the source's list object, so later changes to one show
                    // in the other.
                    TargetInstance.Bodies = SourceInstance.Bodies;
                    hasChanged = true;
                }
            }
            else
            {
                // With no source bodies, every target body is queued for deletion and the target
                // list is emptied.
                if (TargetInstance.Bodies?.Count > 0)
                {
                    if (toDel != null)
                        toDel.AddRange(TargetInstance.Bodies);

                    TargetInstance.Bodies.Clear();
                }
            }

            return hasChanged;

        }

    }
}
