using System.Collections.Generic;
using System.Linq;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class InventorySyncService : SyncService<BackOfficeInventory>, IInventorySyncService
    {
        private readonly IBackOfficeComparisonService<BackOfficeInventoryPart> partComparisonService;
        private readonly ISyncService<BackOfficeInventoryPart> partSyncService;

        public InventorySyncService(IBackOfficeComparisonService<BackOfficeInventoryPart> partComparisonService, ISyncService<BackOfficeInventoryPart> partSyncService)
        {
            this.partComparisonService = partComparisonService;
            this.partSyncService = partSyncService;
        }

        /// <summary>
        /// Reconciles parts keyed by Id, as InventoryComparisonService pairs them. A matched part
        /// that differs is updated in place, so the existing target object survives. Parts missing
        /// from the source go to toDel when it is given and are removed from the target. Returns
        /// true on an addition, an update or a replacement, but not on removals alone.
        /// </summary>
        public bool PartsSync(BackOfficeInventory sourceInstance, BackOfficeInventory targetInstance, List<BackOfficeInventoryPart> toDel)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            var result = false;
            if (SourceInstance != null)
            {
                if (SourceInstance.Parts != null && SourceInstance.Parts.Count > 0)
                {
                    if (TargetInstance.Parts != null && TargetInstance.Parts.Count > 0)
                    {
                        foreach (var newP in SourceInstance.Parts)
                        {
                            var origP = TargetInstance.Parts.FirstOrDefault(x => x.Id == newP.Id);
                            if (origP == null)
                            {
                                result = true;
                                TargetInstance.Parts.Add(newP);
                            }
                            else if (!partComparisonService.IsEqual(origP, newP))
                            {
                                result = true;
                                partSyncService.SyncBaseProperties(newP, origP);
                            }
                        }

                        foreach (var origP in TargetInstance.Parts)
                        {
                            if (toDel != null && SourceInstance.Parts.FirstOrDefault(x => x.Id == origP.Id) == null)
                                toDel.Add(origP);
                        }

                        if (toDel != null)
                            foreach (var part in toDel)
                                TargetInstance.Parts.Remove(part);
                    }
                    else
                    {
                        TargetInstance.Parts = SourceInstance.Parts;
                        result = true;
                    }
                }
                else if (TargetInstance.Parts != null && TargetInstance.Parts.Count > 0)
                {
                    if (toDel != null)
                        toDel.AddRange(TargetInstance.Parts);
                    TargetInstance.Parts.Clear();
                }
            }

            return result;
        }

        /// <summary>
        /// Copies the inventory's own fields, the ones InventoryComparisonService compares. A null
        /// source returns false and leaves the target as it was.
        /// </summary>
        public override bool SyncBaseProperties(BackOfficeInventory sourceInstance, BackOfficeInventory targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id;
                TargetInstance.Code = SourceInstance.Code;
                TargetInstance.Name = SourceInstance.Name;
                TargetInstance.StoreName = SourceInstance.StoreName;
                TargetInstance.RefState = SourceInstance.RefState;

                return true;
            }

            return false;
        }
    }
}
