/*
 * Copies a back-office part onto a local part and reconciles its child collections.
 * SyncBaseProperties stores both parts in the inherited SourceInstance and TargetInstance
 * properties and copies the scalar fields. It then calls SyncPartBodies and SyncPartPartStocks,
 * which read those properties and append removed children to the supplied PartSyncItemResult
 * lists. Bodies are matched by RefBody and part stocks by StoreId, and the target is changed in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Parts
{
    public class PartSyncService : SyncWithChildsService<BackOfficePart, PartSyncItemResult>
    {
        public override bool SyncBaseProperties(BackOfficePart sourceInstance, BackOfficePart targetInstance, PartSyncItemResult syncResult)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            // A null source leaves the target untouched and returns false, while a non-null source
            // needs a non-null target. The results of the two child syncs are discarded, so any
            // non-null source returns true.
            if (SourceInstance != null)
            {
                // Null source strings become empty strings on the target.
                TargetInstance.Id = SourceInstance.Id ?? string.Empty;
                TargetInstance.Code = SourceInstance.Code ?? string.Empty;
                TargetInstance.Name = SourceInstance.Name ?? string.Empty;
                TargetInstance.UnitId = SourceInstance.UnitId ?? string.Empty;
                SyncPartBodies(syncResult.ToDeleteBodies);
                SyncPartPartStocks(syncResult.ToDeletePartStocks);
                return true;
            }
            return false;
        }

        bool SyncPartBodies(List<BackOfficePartBody> toDel)
        {
            if (toDel == null)
            {
                throw new ArgumentNullException(nameof(toDel));
            }
            // Null collections are replaced with empty lists on both parts, so the Count checks
            // below never meet null.
            TargetInstance.Bodies = TargetInstance.Bodies ?? new List<BackOfficePartBody>();
            SourceInstance.Bodies = SourceInstance.Bodies ?? new List<BackOfficePartBody>();
            var hasChanged = false;
            if (SourceInstance.Bodies.Count > 0)
            {
                if (TargetInstance.Bodies.Count > 0)
                {
                    foreach (var newBody in SourceInstance.Bodies)
                    {
                        // Example: target A,B and source B,C. C is added, giving A,B,C; then A has
                        // no match in the source, so it is queued in toDel and removed, leaving
                        // B,C.
                        var origBody = TargetInstance.Bodies.FirstOrDefault(x => x.RefBody == newBody.RefBody);
                        if (origBody == null)
                        {
                            hasChanged = true;
                            TargetInstance.Bodies.Add(newBody);
                        }
                    }
                    // This pass also visits the bodies just added, but those always match the
                    // source, so only stale bodies are queued.
                    foreach (var origBody in TargetInstance.Bodies)
                    {
                        var deletedBody = SourceInstance.Bodies.FirstOrDefault(x => x.RefBody == origBody.RefBody);
                        if (deletedBody == null)
                            toDel.Add(origBody);
                    }
                    // Every entry in toDel is removed from the target, including any the caller
                    // added earlier; Remove does nothing for an absent item.
                    foreach (var body in toDel)
                        TargetInstance.Bodies.Remove(body);
                }
                else
                {
                    // The target now holds the same list instance as the source, not a copy.
                    TargetInstance.Bodies = SourceInstance.Bodies;
                    hasChanged = true;
                }
            }
            else
            {
                if (TargetInstance.Bodies != null && TargetInstance.Bodies.Count != 0)
                {
                    // An empty source queues every target body for deletion. hasChanged stays
                    // false here and for the removals above, so it reports additions only.
                    toDel?.AddRange(TargetInstance.Bodies);
                    TargetInstance.Bodies.Clear();
                }
            }
            return hasChanged;
        }

        bool SyncPartPartStocks(List<BackOfficePartStock> toDel)
        {
            if (toDel == null)
            {
                throw new ArgumentNullException(nameof(toDel));
            }
            TargetInstance.PartStocks = TargetInstance.PartStocks ?? new List<BackOfficePartStock>();
            SourceInstance.PartStocks = SourceInstance.PartStocks ?? new List<BackOfficePartStock>();
            var hasChanged = false;
            if (SourceInstance.PartStocks.Count > 0)
            {
                if (TargetInstance.PartStocks.Count > 0)
                {
                    foreach (var newPartStock in SourceInstance.PartStocks)
                    {
                        var origPartStock = TargetInstance.PartStocks.FirstOrDefault(x => x.StoreId == newPartStock.StoreId);
                        if (origPartStock == null)
                        {
                            hasChanged = true;
                            TargetInstance.PartStocks.Add(newPartStock);
                        }
                        else
                        {
                            // An existing stock is updated when StorageLocationId, UnitId or Vac
                            // differ, or when StockManagement differs. All four fields are then
                            // copied onto the target's existing object.
                            if (!(StringHelper.StringAreBackOfficeEqual(newPartStock.StorageLocationId, origPartStock.StorageLocationId) &&
                                StringHelper.StringAreBackOfficeEqual(newPartStock.UnitId, origPartStock.UnitId) &&
                                (newPartStock.Vac == origPartStock.Vac)) ||
                                (newPartStock.StockManagement != origPartStock.StockManagement))
                            {
                                origPartStock.StorageLocationId = newPartStock.StorageLocationId;
                                origPartStock.UnitId = newPartStock.UnitId;
                                origPartStock.StockManagement = newPartStock.StockManagement;
                                origPartStock.Vac = newPartStock.Vac;
                                hasChanged = true;
                            }
                        }
                    }
                    foreach (var origPartStock in TargetInstance.PartStocks)
                    {
                        var deletedPartStock = SourceInstance.PartStocks.FirstOrDefault(x => x.StoreId == origPartStock.StoreId);
                        if (deletedPartStock == null)
                        {
                            toDel.Add(origPartStock);
                        }
                    }
                    foreach (var partStock in toDel)
                    {
                        TargetInstance.PartStocks.Remove(partStock);
                    }
                }
                else
                {
                    // As with bodies, the source list instance is shared rather than copied.
                    TargetInstance.PartStocks = SourceInstance.PartStocks;
                    hasChanged = true;
                }
            }
            else
            {
                if (TargetInstance.PartStocks != null && TargetInstance.PartStocks.Count != 0)
                {
                    // With no source stocks, all target stocks are queued in toDel and the target
                    // list is emptied.
                    toDel?.AddRange(TargetInstance.PartStocks);
                    TargetInstance.PartStocks.Clear();
                }
            }
            return hasChanged;
        }
    }
}
