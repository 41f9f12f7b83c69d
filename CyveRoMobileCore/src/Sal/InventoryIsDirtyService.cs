/*
 * Decides whether a back office inventory has local changes, either by comparing it with its
 * report in memory or by asking the sync service about the database. The base IsDirty runs the
 * checks registered in the constructor. IsDirtyFromDB swaps the in-memory parts comparison for the
 * database query.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class InventoryIsDirtyService : IsDirtyService<BackOfficeInventory>, IInventoryIsDirtyService
    {
        private readonly IBoiSyncService boiSyncService;

        public InventoryIsDirtyService(IBoiSyncService boiSyncService)
        {
            this.boiSyncService = boiSyncService;
            // IsDirty runs these checks and stops at the first one that returns true.
            Checks = new Dictionary<IsDirtyType, Func<bool>>
            {
                { IsDirtyType.BackOfficeWorkOrderBase, BaseIsDirty },
                { IsDirtyType.BackOfficeWorkOrderParts, PartsAreDirty }
            };
        }

        public bool IsDirtyFromDB(BackOfficeInventory instanceToCheck)
        {
            InstanceToCheck = instanceToCheck;

            if (BaseIsDirty())
                return true;

            return PartsFromDBAreDirty();
        }

        /// <summary>
        /// No report, or no report parts, means clean. With equal counts it is dirty if any
        /// inventory part Id appears among the report parts: parts {1,2} against report {2,5} are
        /// dirty, but {1,2} against {3,4} are not. Different counts, or null Parts, mean dirty.
        /// </summary>
        public bool PartsAreDirty()
        {
            if (InstanceToCheck.Report == null)
                return false;

            if (InstanceToCheck.Report.Parts == null || InstanceToCheck.Report.Parts.Count == 0)
                return false;

            if (InstanceToCheck.Parts != null && InstanceToCheck.Report.Parts != null && InstanceToCheck.Parts.Count == InstanceToCheck.Report.Parts.Count)
            {
                var found = false;

                foreach (var item in InstanceToCheck.Parts)
                {
                    var partRep = InstanceToCheck.Report.Parts.FirstOrDefault(x => x.Id == item.Id);
                    if (partRep != null)
                    {
                        found = true;
                        break;
                    }
                }

                return found;
            }

            return true;
        }

        public bool PartsFromDBAreDirty()
        {
            return boiSyncService.InventoryHasModifiedParts(InstanceToCheck.Id);
        }

        /// <summary>
        /// Dirty when the report's RefState differs under StringAreBackOfficeEqual or the report
        /// has any parts; null Parts counts as none.
        /// </summary>
        private bool BaseIsDirty()
        {
            if (InstanceToCheck.Report != null)
            {
                return (!InstanceToCheck.RefState.StringAreBackOfficeEqual(InstanceToCheck.Report.RefState) ||
                        InstanceToCheck.Report.Parts?.Count > 0);
            }
            return false;
        }
    }
}
