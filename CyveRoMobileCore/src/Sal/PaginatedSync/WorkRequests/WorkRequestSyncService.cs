/*
 * Merges a back-office work request (the source) into a local copy (the target).
 * SyncBaseProperties copies the scalar fields first and then merges the Files and Recipients child
 * lists. Files are matched by DownloadUrl and recipients by RefRecipient. A matched pair that the
 * injected comparison service reports as unequal is updated through the matching child sync
 * service, and an unmatched source item is appended. Unmatched target items go onto the caller's
 * deletion list and are removed from the target. Every method first stores its arguments in the
 * inherited SourceInstance and TargetInstance properties and then reads those, so calls on one
 * instance must not overlap.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using DMA.Common;
using DMA.Common.ViewModels;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using DMA.Common.Models.DTOs;
using DMA.Common.ConnexionServices;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.WorkRequests
{
    /// <summary>
    /// Collects the outcome of syncing. Its lists are get-only and created once, so every work
    /// request synced with the same result object appends to the same ToDeleteFile and
    /// ToDeleteRecipients lists.
    /// </summary>
    public class WorkRequestSyncItemResult : ISyncItemResult<BackOfficeWorkRequest>
    {
        public List<string> ToDelete { get; } = new List<string>();
        public List<WReqBackOfficeFiles> ToDeleteFile { get; } = new List<WReqBackOfficeFiles>();
        public List<WRNewWorkRequestRecipient> ToDeleteRecipients { get; } = new List<WRNewWorkRequestRecipient>();

        public List<BackOfficeWorkRequest> ToSave { get; } = new List<BackOfficeWorkRequest>();
    }

    public class WorkRequestSyncService : SyncWithChildsService<BackOfficeWorkRequest, WorkRequestSyncItemResult>
      
    {
      
       
        /// <summary>
        /// For each child kind, the comparison service decides whether a matched pair differs, and
        /// only then does the sync service copy the source item's properties onto the target item.
        /// </summary>
        private readonly ISyncService<WReqBackOfficeFiles> wReqFileSyncService;
        private readonly IBackOfficeComparisonService<WReqBackOfficeFiles> wReqBackOfficeFilesComparisonService;
        private readonly IBackOfficeComparisonService<WRNewWorkRequestRecipient> wReqRecipientsComparisonService;
        private readonly ISyncService<WRNewWorkRequestRecipient> wReqRecipientSyncService;

        public WorkRequestSyncService(ISyncService<WReqBackOfficeFiles> wReqFileSyncService,
            IBackOfficeComparisonService<WReqBackOfficeFiles> wReqBackOfficeFilesComparisonService,
            ISyncService<WRNewWorkRequestRecipient> wReqRecipientSyncService,
            IBackOfficeComparisonService<WRNewWorkRequestRecipient> wReqRecipientsComparisonService)
            
        {
          
            
            this.wReqFileSyncService = wReqFileSyncService;
            this.wReqBackOfficeFilesComparisonService = wReqBackOfficeFilesComparisonService;
            this.wReqRecipientSyncService = wReqRecipientSyncService;
            this.wReqRecipientsComparisonService = wReqRecipientsComparisonService;
        }
        /// <summary>
        /// Returns true only when a file was appended, updated, or the whole list was replaced;
        /// removals do not change the result. When toDel is null, unmatched target files are kept,
        /// except in the empty-source branch, which clears them anyway. TargetInstance must be
        /// non-null whenever the source has files.
        /// </summary>
        public bool FilesSync(BackOfficeWorkRequest sourceInstance, BackOfficeWorkRequest targetInstance, List<WReqBackOfficeFiles> toDel)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            var hasChange = false;

            if (SourceInstance != null)
            {
                if (SourceInstance.Files != null && SourceInstance.Files.Count > 0)
                {
                    if (TargetInstance.Files != null && TargetInstance.Files.Count > 0)
                    {
                        foreach (var newF in SourceInstance.Files)
                        {
                            // Example: source URLs {a, b} and target URLs {b, c}. Here a is
                            // appended and b is compared, possibly updated. Then c lands in toDel
                            // and is removed, leaving the target as {b, a}.
                            var targetFile = TargetInstance.Files.FirstOrDefault(x => x.DownloadUrl == newF.DownloadUrl);

                            if (targetFile == null)
                            {
                                hasChange = true;
                                TargetInstance.Files.Add(newF);
                            }
                            else if (!wReqBackOfficeFilesComparisonService.IsEqual(targetFile, newF))
                            {
                                hasChange = true;
                                wReqFileSyncService.SyncBaseProperties(newF, targetFile);
                            }
                        }

                        // This runs after the append loop, so appended files are scanned too, but
                        // they always find their own source match and stay.
                        foreach (var origC in TargetInstance.Files)
                        {
                            var sourceFile = SourceInstance.Files.FirstOrDefault(x => x.DownloadUrl == origC.DownloadUrl);
                            if (sourceFile == null)
                            {
                                if (toDel != null)
                                {
                                    toDel.Add(origC);
                                }
                            }
                        }
                        // Removal happens after the scan because removing from
                        // TargetInstance.Files inside its own foreach would throw for a modified
                        // collection. Every entry in toDel is removed, including entries left by
                        // earlier calls that shared the list.
                        if (toDel != null)
                        {
                            foreach (var item in toDel)
                                TargetInstance.Files.Remove(item);
                        }
                    }
				else
				{
				    // The target receives the source's list object itself, so both work requests
				    // then share one Files list.
				    TargetInstance.Files = SourceInstance.Files;
				    hasChange = true;
				}
			}
			else
			{
				// The source has no files, so every target file is queued for deletion and the
				// list is emptied.
				if (TargetInstance.Files != null && TargetInstance.Files.Count > 0)
				{
				    if (toDel != null)
                        toDel.AddRange(TargetInstance.Files);
				    TargetInstance.Files.Clear();
				}
			}
			}
            return hasChange;
        }

        /// <summary>
        /// Mirrors FilesSync, with items keyed by RefRecipient and the recipient comparison and
        /// sync services used for matched pairs. The same return-value rule applies, and nothing
        /// happens when SourceInstance is null.
        /// </summary>
        public bool RecipientsSync(BackOfficeWorkRequest sourceInstance, BackOfficeWorkRequest targetInstance, List<WRNewWorkRequestRecipient> toDel)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            var hasChange = false;

			if (SourceInstance != null)
			{
				if (SourceInstance.Recipients != null && SourceInstance.Recipients.Count != 0)
				{
					if (TargetInstance.Recipients != null && TargetInstance.Recipients.Count > 0)
					{
						foreach (var newT in SourceInstance.Recipients)
						{
							var targetRecipient = TargetInstance.Recipients.FirstOrDefault(x => x.RefRecipient == newT.RefRecipient);
							if (targetRecipient == null)
							{
								hasChange = true;
								TargetInstance.Recipients.Add(newT);
							}
							else if (!wReqRecipientsComparisonService.IsEqual(targetRecipient, newT))
							{
								hasChange = true;
								wReqRecipientSyncService.SyncBaseProperties(newT, targetRecipient);
							}
						}

						foreach (var origR in TargetInstance.Recipients)
						{
							var sourceRecipient = SourceInstance.Recipients.FirstOrDefault(x => x.RefRecipient == origR.RefRecipient);
							if (sourceRecipient == null)
							{
								if (toDel != null)
								{
									toDel.Add(origR);
								}
							}
						}
						if (toDel != null)
						{
							foreach (var item in toDel)
								TargetInstance.Recipients.Remove(item);
						}
					}
					else
					{
						TargetInstance.Recipients = SourceInstance.Recipients;
						hasChange = true;
					}
				}
				else
				{
				    // Unlike the file case, this branch checks TargetInstance.Recipients for null
				    // before reading it. A non-null empty list adds nothing to toDel.
				    if (toDel != null && TargetInstance.Recipients != null)
						toDel.AddRange(TargetInstance.Recipients);
					if (TargetInstance.Recipients != null && TargetInstance.Recipients.Count != 0)
						TargetInstance.Recipients.Clear();
				}
			}
			return hasChange;
		}

        /// <summary>
        /// Overwrites each listed scalar field of the target, including Id, and then merges both
        /// child lists into syncResult's deletion lists. syncResult must be non-null because its
        /// lists are read directly. The method returns true regardless of whether anything changed,
        /// and the flags from the two helpers are discarded.
        /// </summary>
        public override bool SyncBaseProperties(BackOfficeWorkRequest sourceInstance, BackOfficeWorkRequest targetInstance, WorkRequestSyncItemResult syncResult)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            TargetInstance.AssetCode = SourceInstance.AssetCode;
            TargetInstance.Code = SourceInstance.Code;
            TargetInstance.CreationDate = SourceInstance.CreationDate;
            TargetInstance.Description = SourceInstance.Description;
            TargetInstance.DueStartDate = SourceInstance.DueStartDate;
            TargetInstance.Id = SourceInstance.Id;
            TargetInstance.AssetId = SourceInstance.AssetId;
            TargetInstance.ComponentId = SourceInstance.ComponentId;
            TargetInstance.CostCenterId = SourceInstance.CostCenterId;
            TargetInstance.RefAssetOperatingStatus = SourceInstance.RefAssetOperatingStatus;
            TargetInstance.RefComponentOperatingStatus = SourceInstance.RefComponentOperatingStatus;
            TargetInstance.RefBody = SourceInstance.RefBody;
            TargetInstance.RefComponent = SourceInstance.RefComponent;
            TargetInstance.RefCostCenter = SourceInstance.RefCostCenter;
            TargetInstance.RefPriority = SourceInstance.RefPriority;
            TargetInstance.RefRequester = SourceInstance.RefRequester;
            TargetInstance.RefRecipient = SourceInstance.RefRecipient;
            TargetInstance.RefTechnology = SourceInstance.RefTechnology;
            TargetInstance.RefType = SourceInstance.RefType;
            TargetInstance.RefWReqType = SourceInstance.RefWReqType;
            TargetInstance.StateLabel = SourceInstance.StateLabel;
            TargetInstance.Title = SourceInstance.Title;
            TargetInstance.WorkOrderCode = SourceInstance.WorkOrderCode;
            TargetInstance.WorkOrderRefState = SourceInstance.WorkOrderRefState;
            TargetInstance.Localisation = SourceInstance.Localisation;

            // The child merges run after the scalar copy. Each helper reassigns SourceInstance and
            // TargetInstance to the same two objects, so the shared state is unchanged.
            FilesSync(SourceInstance, TargetInstance, syncResult.ToDeleteFile);
            RecipientsSync(SourceInstance, TargetInstance, syncResult.ToDeleteRecipients);

            return true;
        }
    }
}
