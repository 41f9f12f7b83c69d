/*
 * Copies downloaded asset-family data onto a local instance and reconciles its body list,
 * recording the removed bodies in the sync result for later deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.AssetFamilies
{
	public class AssetFamilySyncService : SyncWithChildsService<BackOfficeAssetFamily, AssetFamilySyncItemResult>
	{
		/// <summary>
		/// Copies id, name and code, then merges bodies, filling syncResult.ToDeleteBodies. Returns true
		/// whenever a source exists, whatever the body merge reports.
		/// </summary>
		public override bool SyncBaseProperties(BackOfficeAssetFamily sourceInstance, BackOfficeAssetFamily targetInstance, AssetFamilySyncItemResult syncResult)
		{
			SourceInstance = sourceInstance;
			TargetInstance = targetInstance;

			if (SourceInstance != null)
			{
				// A null Id or Name becomes an empty string, while Code is copied as is, null
				// included.
				TargetInstance.Id = SourceInstance.Id ?? string.Empty;
				TargetInstance.Name = SourceInstance.Name ?? string.Empty;
				TargetInstance.Code = SourceInstance.Code;

				SyncAssetFamilyBodies(syncResult.ToDeleteBodies);

				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Merges by BodyId. Source bodies missing from the target are added, and target bodies
		/// missing from the source go into toDel and are removed. Only additions or a wholesale
		/// copy set the returned flag; removals alone leave it false.
		/// </summary>
		private bool SyncAssetFamilyBodies(List<BackOfficeAssetFamilyBody> toDel)
		{
			if (toDel == null)
				throw new ArgumentNullException(nameof(toDel));

			// Null lists are replaced by empty ones on both instances, so the counts and loops
			// below never meet null.
			TargetInstance.Bodies = TargetInstance.Bodies ?? new List<BackOfficeAssetFamilyBody>();
			SourceInstance.Bodies = SourceInstance.Bodies ?? new List<BackOfficeAssetFamilyBody>();

			bool changed = false;

			if (SourceInstance.Bodies.Count > 0)
			{
				//between target and source
				if (TargetInstance.Bodies.Count > 0)
				{
					foreach (var newBody in SourceInstance.Bodies)
					{
						var existingBody = TargetInstance.Bodies.FirstOrDefault(x => x.BodyId == newBody.BodyId);
						if (existingBody == null)
						{
							changed = true;
							TargetInstance.Bodies.Add(newBody);
						}
					}

					// Removal waits until after this loop, because removing from
					// TargetInstance.Bodies while enumerating it would throw.
					foreach (var origBody in TargetInstance.Bodies)
					{
						var modBody = SourceInstance.Bodies.FirstOrDefault(x => x.BodyId == origBody.BodyId);
						if (modBody == null)
							toDel.Add(origBody);
					}
					// Every entry of toDel is removed, including any added before this call;
					// List.Remove returns false for entries not in this list.
					foreach (var itemToDelete in toDel)
						TargetInstance.Bodies.Remove(itemToDelete);
				}
				else
				{
					// With an empty target, the source list object itself is assigned, so both
					// instances share one list.
					TargetInstance.Bodies = SourceInstance.Bodies;
					changed = true;
				}
			}
			else
			{
				// With an empty source, every target body is queued for deletion and the target
				// list is cleared.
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
