/*
 * Decides whether a locally stored work request still matches the copy from the back office, so
 * that sync can tell whether it changed. Each public method first writes its two arguments into
 * the inherited CurrentInstance and BackOfficeInstance properties, and the rest of the work reads
 * from that shared state. IsEqual compares the scalar fields in order, then the dates, then the
 * file list, then the recipient list. Files and recipients are paired up by key and then handed to
 * the two injected child comparers. If either work request is null, the result is false.
 */
using System.Linq;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.WorkRequests
{
    /// <summary>
    /// The comparison is not symmetric for child lists: each current child is looked up in the
    /// back-office list, and the list counts must match.
    /// </summary>
    public class WorkRequestComparisonService : BackOfficeComparisonService<BackOfficeWorkRequest>
    {
        /// <summary>
        /// Compares one matched pair of files once they have been paired by DownloadUrl.
        /// </summary>
        private readonly IBackOfficeComparisonService<WReqBackOfficeFiles> wReqBackOfficeFilesComparisonService;
        /// <summary>
        /// Compares one matched pair of recipients once they have been paired by Id.
        /// </summary>
        private readonly IBackOfficeComparisonService<WRNewWorkRequestRecipient> wReqRecipientComparisonService;

        public WorkRequestComparisonService(
            IBackOfficeComparisonService<WReqBackOfficeFiles> wReqBackOfficeFilesComparisonService,
            IBackOfficeComparisonService<WRNewWorkRequestRecipient> wReqRecipientComparisonService)
        {
            this.wReqBackOfficeFilesComparisonService = wReqBackOfficeFilesComparisonService;
            this.wReqRecipientComparisonService = wReqRecipientComparisonService;
        }

        /// <summary>
        /// This public entry point exists because the parameterless overload reads only the shared
        /// instance properties, so those properties have to be set first.
        /// </summary>
        public bool FilesAreEqual(BackOfficeWorkRequest currentInstance, BackOfficeWorkRequest backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            return FilesAreEqual();
        }

        /// <summary>
        /// Overwrites the shared instance properties on every call, so their values always belong
        /// to the most recent comparison made on this object.
        /// </summary>
        public override bool IsEqual(BackOfficeWorkRequest currentInstance, BackOfficeWorkRequest backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (!(BackOfficeInstance is null) && !(CurrentInstance is null))
            {
                // The && chain stops at the first mismatch, so the child comparers run only after
                // every scalar field and both dates are equal.
                return
                    StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.Code, BackOfficeInstance.Code)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.AssetCode, BackOfficeInstance.AssetCode)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefPriority,
                        BackOfficeInstance.RefPriority)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefRequester,
                        BackOfficeInstance.RefRequester)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefRecipient,
                        BackOfficeInstance.RefRecipient)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefType, BackOfficeInstance.RefType)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.StateLabel, BackOfficeInstance.StateLabel)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.Title, BackOfficeInstance.Title)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.WorkOrderCode,
                        BackOfficeInstance.WorkOrderCode)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.WorkOrderRefState,
                        BackOfficeInstance.WorkOrderRefState)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefBody, BackOfficeInstance.RefBody)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefWReqType, BackOfficeInstance.RefWReqType)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.AssetId, BackOfficeInstance.AssetId)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.ComponentId,
                        BackOfficeInstance.ComponentId)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.CostCenterId,
                        BackOfficeInstance.CostCenterId)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefCostCenter,
                        BackOfficeInstance.RefCostCenter)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefComponent,
                        BackOfficeInstance.RefComponent)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefAssetOperatingStatus,
                        BackOfficeInstance.RefAssetOperatingStatus)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefComponentOperatingStatus,
                        BackOfficeInstance.RefComponentOperatingStatus)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefTechnology,
                        BackOfficeInstance.RefTechnology)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.Description, BackOfficeInstance.Description)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.Localisation, BackOfficeInstance.Localisation)
                    && CurrentInstance.DueStartDate == BackOfficeInstance.DueStartDate
                    && CurrentInstance.CreationDate == BackOfficeInstance.CreationDate
                    && FilesAreEqual(CurrentInstance, BackOfficeInstance)
                    && RecipientsAreEqual(CurrentInstance, BackOfficeInstance);
            }

            return false;
        }

        public bool RecipientsAreEqual(BackOfficeWorkRequest currentInstance, BackOfficeWorkRequest backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // If either work request is null the result is false, even when both are null.
            if (!(BackOfficeInstance is null) && !(CurrentInstance is null))
            {
                var retVal = true;

                // A null list and an empty list count as equal here. For example, null on one side
                // and zero items on the other gives true.
                if ((CurrentInstance.Recipients == null || CurrentInstance.Recipients.Count == 0) &&
                    (BackOfficeInstance.Recipients == null || BackOfficeInstance.Recipients.Count == 0))
                {
                    retVal = true;
                }
                else if (CurrentInstance.Recipients != null && BackOfficeInstance.Recipients != null &&
                         CurrentInstance.Recipients.Count == BackOfficeInstance.Recipients.Count)
                {
                    // This branch is reached only when both lists are non-null and the same
                    // length. If one side is null and the other has items, the else branch is
                    // taken instead.
                    foreach (var currentRecipient in CurrentInstance.Recipients)
                    {
                        // Pairs by Id and takes the first hit. For example, current [A, B] against
                        // back office [A, C] fails at B. With duplicate Ids, two current items can
                        // both match the same back-office item.
                        var backOfficeRecipient = BackOfficeInstance.Recipients.FirstOrDefault(x => x.Id == currentRecipient.Id);
                        if (backOfficeRecipient == null)
                        {
                            retVal = false;
                            break;
                        }

                        // The first child that differs ends the loop, and the rest are not
                        // checked.
                        if (!wReqRecipientComparisonService.IsEqual(currentRecipient, backOfficeRecipient))
                        {
                            retVal = false;
                            break;
                        }
                    }
                }
                else
                {
                    // This covers different counts, or one list null while the other has items.
                    retVal = false;
                }

                return retVal;
            }

            return false;
        }

        /// <summary>
        /// Follows the same rules as RecipientsAreEqual, except that files are paired by
        /// DownloadUrl instead of Id.
        /// </summary>
        private bool FilesAreEqual()
        {
            if (!(BackOfficeInstance is null) && !(CurrentInstance is null))
            {
                var retVal = true;

                if ((CurrentInstance.Files == null || CurrentInstance.Files.Count == 0) &&
                    (BackOfficeInstance.Files == null || BackOfficeInstance.Files.Count == 0))
                {
                    retVal = true;
                }
                else if (CurrentInstance.Files != null && BackOfficeInstance.Files != null &&
                         CurrentInstance.Files.Count == BackOfficeInstance.Files.Count)
                {
                    foreach (var currentFile in CurrentInstance.Files)
                    {
                        // Two files with the same DownloadUrl are treated as the same file, even
                        // if their other fields differ. Those other fields are left to the file
                        // comparer.
                        var backOfficeFile = BackOfficeInstance.Files.FirstOrDefault(x => x.DownloadUrl == currentFile.DownloadUrl);
                        if (backOfficeFile == null)
                        {
                            retVal = false;
                            break;
                        }

                        if (!wReqBackOfficeFilesComparisonService.IsEqual(currentFile, backOfficeFile))
                        {
                            retVal = false;
                            break;
                        }
                    }
                }
                else
                {
                    // For example, two files locally against three in the back office is false,
                    // without comparing any file.
                    retVal = false;
                }

                return retVal;
            }

            return false;
        }
    }
}
