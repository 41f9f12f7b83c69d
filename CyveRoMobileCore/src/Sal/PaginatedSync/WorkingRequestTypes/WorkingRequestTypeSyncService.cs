/*
 * Copies a back-office working request type onto a local one. Id, Code and Name are copied, with
 * null turned into an empty string, and then the body lists are merged by RefBody. Source and
 * target go into inherited properties, which the private merge reads, so SyncBaseProperties must
 * set them first. Target bodies that are missing from the source are removed and added to
 * syncResult.ToDeleteBodies for later deletion.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.WorkingRequestTypes
{
    public class WorkingRequestTypeSyncService : SyncWithChildsService<BackOfficeWorkingRequestType, WorkingRequestTypeSyncItemResult>
    {
        #region Public Methods

        public override bool SyncBaseProperties(BackOfficeWorkingRequestType sourceInstance, BackOfficeWorkingRequestType targetInstance, WorkingRequestTypeSyncItemResult syncResult)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            // A null source returns false and leaves the target untouched.
            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id ?? string.Empty;
                TargetInstance.Code = SourceInstance.Code ?? string.Empty;
                TargetInstance.Name = SourceInstance.Name ?? string.Empty;
                SyncWorkingRequestTypeBodies(syncResult.ToDeleteBodies);

                return true;
            }
            return false;
        }

        #endregion

        #region Private Methods

        private bool SyncWorkingRequestTypeBodies(List<BackOfficeWorkingRequestTypeBody> toDel)
        {
            if (toDel == null) throw new ArgumentNullException(nameof(toDel));

            // Null lists become empty ones so that Count can be read below; the source object
            // keeps its new empty list.
            TargetInstance.Bodies = TargetInstance.Bodies ?? new List<BackOfficeWorkingRequestTypeBody>();
            SourceInstance.Bodies = SourceInstance.Bodies ?? new List<BackOfficeWorkingRequestTypeBody>();

            bool needSave = false;
            if (SourceInstance.Bodies.Count > 0)
            {
                if (TargetInstance.Bodies.Count > 0)
                {
                    // Example: target RefBody {1,2} and source {2,3}. This loop adds 3, giving
                    // {1,2,3}. The next loop queues 1, and the last loop removes it, leaving
                    // {2,3}.
                    foreach (BackOfficeWorkingRequestTypeBody newBody in SourceInstance.Bodies)
                    {
                        BackOfficeWorkingRequestTypeBody foundBody = TargetInstance.Bodies.FirstOrDefault(x => x.RefBody == newBody.RefBody);
                        if (foundBody == null)
                        {
                            needSave = true;
                            TargetInstance.Bodies.Add(newBody);
                        }
                    }
                    // Removal is deferred to the later loop, because removing from
                    // TargetInstance.Bodies while iterating over it would throw
                    // InvalidOperationException.
                    foreach (BackOfficeWorkingRequestTypeBody origBody in TargetInstance.Bodies)
                    {
                        BackOfficeWorkingRequestTypeBody foundBody = SourceInstance.Bodies.FirstOrDefault(x => x.RefBody == origBody.RefBody);
                        if (foundBody == null)
                            toDel.Add(origBody);
                    }
                    // toDel may already hold bodies queued earlier; List.Remove just returns false
                    // for items that are not in the list.
                    foreach (BackOfficeWorkingRequestTypeBody delBody in toDel)
                        TargetInstance.Bodies.Remove(delBody);
                }
                else
                {
                    // After this assignment the target shares the source's list instance instead
                    // of a copy.
                    TargetInstance.Bodies = SourceInstance.Bodies;
                    needSave = true;
                }
            }
            else
            {
                // With no source bodies, every target body is queued for deletion and then cleared
                // from the target.
                if (TargetInstance.Bodies != null && TargetInstance.Bodies.Count != 0)
                {
                    if (toDel != null) toDel.AddRange(TargetInstance.Bodies);
                    TargetInstance.Bodies.Clear();
                }
            }
            // Only added bodies set needSave; removals alone leave it false.
            return needSave;
        }
        #endregion
    }
}
