/*
 * Compares a work order held on the device with the back-office copy of the same work order. It
 * checks the header fields and each child collection: authorized states, meters, parts,
 * signatures, technicians, users in lines, files and related files, job tasks and tasks. Each
 * public method first stores the two work orders in the shared CurrentInstance and
 * BackOfficeInstance properties and then compares them. Child items are delegated to the injected
 * per-type comparison services. The parameterless checks in Checks read only that shared pair, so
 * they compare whichever pair the most recent public call stored.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Models;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Collection comparisons follow one pattern. If either work order is null the result is false,
    /// even when both are null. A null collection counts as empty, and two empty sides are equal. A
    /// null on one side or a difference in count gives false. Otherwise each current item is
    /// matched by key with FirstOrDefault and, where a service is injected, passed to that
    /// service's IsEqual.
    /// </summary>
    public class WorkOrderComparisonService : BackOfficeComparisonService<WorkOrder>, IWorkOrderComparisonService
    {
        /// <summary>
        /// Per-item comparers for the child collections. Each is used only for items whose key was
        /// already matched on the back-office side.
        /// </summary>
        IBackOfficeComparisonService<MeterMobileAbstract> meterComparisonService;
        IBackOfficeComparisonService<WOFile> woFileComparisonService;
        IWOJobTaskComparisonService woJobTaskComparisonService;
        IBackOfficeComparisonService<WOPart> woPartComparisonService;
        IBackOfficeComparisonService<WORelatedFile> woRelatedFileComparisonService;
        IBackOfficeComparisonService<WOSignature> woSignatureComparisonService;
        IBackOfficeComparisonService<TaskMobileAbstract> woTaskComparisonService;
        IBackOfficeComparisonService<BackOfficeResourceTechnicianMobile> woTechnicianComparisonService;

        public WorkOrderComparisonService(
            IBackOfficeComparisonService<WOPart> woPartComparisonService,
            IBackOfficeComparisonService<BackOfficeResourceTechnicianMobile> woTechnicianComparisonService,
            IBackOfficeComparisonService<MeterMobileAbstract> meterComparisonService,
            IBackOfficeComparisonService<WOSignature> woSignatureComparisonService,
            IBackOfficeComparisonService<WOFile> woFileComparisonService,
            IBackOfficeComparisonService<WORelatedFile> woRelatedFileComparisonService,
            IWOJobTaskComparisonService woJobTaskComparisonService,
            IBackOfficeComparisonService<TaskMobileAbstract> woTaskComparisonService)
        {
            this.woPartComparisonService = woPartComparisonService;
            this.woTechnicianComparisonService = woTechnicianComparisonService;
            this.meterComparisonService = meterComparisonService;
            this.woSignatureComparisonService = woSignatureComparisonService;
            this.woFileComparisonService = woFileComparisonService;
            this.woRelatedFileComparisonService = woRelatedFileComparisonService;
            this.woJobTaskComparisonService = woJobTaskComparisonService;
            this.woTaskComparisonService = woTaskComparisonService;
            // Registers only the header, task, job task and file checks by comparison type.
            // Meters, parts, signatures, technicians, users in lines and authorized states are
            // reachable only through their public methods. Each delegate takes no arguments, so
            // the pair must be set on CurrentInstance and BackOfficeInstance before it is invoked.
            Checks = new System.Collections.Generic.Dictionary<BackOfficeComparisonType, System.Func<bool>>()
            {
                { BackOfficeComparisonType.WorkOrderBase, BaseIsEqual },
                { BackOfficeComparisonType.WorkOrderTasks, TasksAreEqual },
                { BackOfficeComparisonType.WorkOrderJobTasks, JobTasksAreEqual },
                { BackOfficeComparisonType.WorkOrderFiles, FilesAreEqual }
            };
        }

        /// <summary>
        /// Authorized states are matched by RefState only, and no per-item comparer is applied. The
        /// result therefore depends only on which states are present and how many there are.
        /// </summary>
        public bool AuthorizedStatesAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                var equal = true;

                // Null and empty are treated alike. A current list that is null and a back-office
                // list with zero entries compare as equal.
                if ((CurrentInstance.AuthorizedStates == null || CurrentInstance.AuthorizedStates.Count == 0) && (BackOfficeInstance.AuthorizedStates == null || BackOfficeInstance.AuthorizedStates.Count == 0))
                    equal = true;
                else if (CurrentInstance.AuthorizedStates == null || BackOfficeInstance.AuthorizedStates == null || CurrentInstance.AuthorizedStates.Count != BackOfficeInstance.AuthorizedStates.Count)
                    equal = false;
                else
                    foreach (var woas in CurrentInstance.AuthorizedStates)
                    {
                        // Matching is not one-to-one, because two current entries with the same
                        // RefState both find the same back-office entry. For example, current [S1,
                        // S1] against back office [S1, S2] passes the count check (2 = 2) and both
                        // lookups succeed, so the method returns true.
                        var found = BackOfficeInstance.AuthorizedStates.FirstOrDefault(x => x.RefState == woas.RefState);
                        if (found == null)
                        {
                            equal = false;
                            break;
                        }
                    }

                // Reaching this point with equal still true means every current entry found a
                // match, or both sides were empty.
                return equal;
            }

            // Reached when either work order is null. Having no pair to compare is reported as
            // unequal.
            return false;
        }

        /// <summary>
        /// Sets the shared pair and reuses the parameterless check registered under WorkOrderFiles.
        /// Both Files and RelatedFiles must match for the result to be true.
        /// </summary>
        public bool FilesAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // Returns the result of the private overload, which reads the CurrentInstance and
            // BackOfficeInstance values stored just above.
            return FilesAreEqual();
        }

        public bool JobTasksAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            return JobTasksAreEqual();
        }

        /// <summary>
        /// Meters are keyed by the pair RefAsset and RefMeter. A meter with the same RefMeter on a
        /// different asset does not count as a match.
        /// </summary>
        public bool MetersAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                var equal = true;

                // The list-level checks run before any meter comparison. A difference in count
                // ends the comparison without calling meterComparisonService.
                if ((CurrentInstance.Meters == null || CurrentInstance.Meters.Count == 0) && (BackOfficeInstance.Meters == null || BackOfficeInstance.Meters.Count == 0))
                    equal = true;
                else if (CurrentInstance.Meters == null || BackOfficeInstance.Meters == null || CurrentInstance.Meters.Count != BackOfficeInstance.Meters.Count)
                    equal = false;
                else
                    foreach (var woMeter in CurrentInstance.Meters)
                    {
                        // Both key parts must match on the same back-office meter. The first such
                        // meter is used, so a duplicate key on the back-office side is never
                        // reached.
                        var found = BackOfficeInstance.Meters.FirstOrDefault(x => x.RefAsset == woMeter.RefAsset && x.RefMeter == woMeter.RefMeter);
                        if (found == null)
                        {
                            equal = false;
                            break;
                        }
                        else
                        {
                            // Even when keys match, the meter service decides equality. The first
                            // mismatch breaks out of the loop and the result is false.
                            var meterIsEqual = meterComparisonService.IsEqual(woMeter, found);

                            if (!meterIsEqual)
                            {
                                equal = false;
                                break;
                            }
                        }
                    }

                return equal;
            }

            return false;
        }

        /// <summary>
        /// Parts are matched by Id and then compared item by item. Order does not matter: current
        /// Ids [1, 2] against back office [2, 1] pass the count check, each Id is found, and the
        /// result depends only on woPartComparisonService.
        /// </summary>
        public bool PartsAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                var equal = true;

                if ((CurrentInstance.Parts == null || CurrentInstance.Parts.Count == 0) && (BackOfficeInstance.Parts == null || BackOfficeInstance.Parts.Count == 0))
                    equal = true;
                else if (CurrentInstance.Parts == null || BackOfficeInstance.Parts == null || CurrentInstance.Parts.Count != BackOfficeInstance.Parts.Count)
                    equal = false;
                else
                    foreach (var woPart in CurrentInstance.Parts)
                    {
                        // The first back-office part with this Id is used. If the back office
                        // holds the same Id twice, the second one is never compared.
                        var found = BackOfficeInstance.Parts.FirstOrDefault(x => x.Id == woPart.Id);
                        if (found == null)
                        {
                            equal = false;
                            break;
                        }
                        else
                        {
                            var isPartEqual = woPartComparisonService.IsEqual(woPart, found);

                            if (!isPartEqual)
                            {
                                equal = false;
                                break;
                            }
                        }
                    }

                return equal;
            }

            return false;
        }

        /// <summary>
        /// Signatures are keyed by DownloadUrl compared with ==. Two signatures with the same
        /// DownloadUrl are treated as the same item and then compared in full by
        /// woSignatureComparisonService.
        /// </summary>
        public bool SignaturesAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                var equal = true;

                if ((CurrentInstance.Signatures == null || CurrentInstance.Signatures.Count == 0) && (BackOfficeInstance.Signatures == null || BackOfficeInstance.Signatures.Count == 0))
                    equal = true;
                else if (CurrentInstance.Signatures == null || BackOfficeInstance.Signatures == null || CurrentInstance.Signatures.Count != BackOfficeInstance.Signatures.Count)
                    equal = false;
                else
                    foreach (var wof in CurrentInstance.Signatures)
                    {
                        // The lookup key is the download address, not an Id. A signature whose
                        // DownloadUrl differs between the two sides is reported as missing, not as
                        // changed.
                        var found = BackOfficeInstance.Signatures.FirstOrDefault(x => x.DownloadUrl == wof.DownloadUrl);
                        if (found == null)
                        {
                            equal = false;
                            break;
                        }
                        else
                        {
                            var woSignatureIsEqual = woSignatureComparisonService.IsEqual(wof, found);

                            if (!woSignatureIsEqual)
                            {
                                equal = false;
                                break;
                            }
                        }
                    }

                return equal;
            }

            return false;
        }

        /// <summary>
        /// Sets the shared pair and reuses the parameterless check registered under WorkOrderTasks.
        /// </summary>
        public bool TasksAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            return TasksAreEqual();
        }

        /// <summary>
        /// Technicians are matched by Id and then compared by woTechnicianComparisonService. The
        /// loop stops at the first missing or unequal technician.
        /// </summary>
        public bool TechniciansAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                var equal = true;

                if ((CurrentInstance.Technicians == null || CurrentInstance.Technicians.Count == 0) && (BackOfficeInstance.Technicians == null || BackOfficeInstance.Technicians.Count == 0))
                    equal = true;
                else if (CurrentInstance.Technicians == null || BackOfficeInstance.Technicians == null || CurrentInstance.Technicians.Count != BackOfficeInstance.Technicians.Count)
                    equal = false;
                else
                    foreach (var wot in CurrentInstance.Technicians)
                    {
                        // Only Id is used to pair technicians. Every other difference is left to
                        // the technician comparer.
                        var found = BackOfficeInstance.Technicians.FirstOrDefault(x => x.Id == wot.Id);
                        if (found == null)
                        {
                            equal = false;
                            break;
                        }
                        else
                        {
                            var technicianIsEqual = woTechnicianComparisonService.IsEqual(wot, found);

                            if (!technicianIsEqual)
                            {
                                equal = false;
                                break;
                            }
                        }
                    }

                return equal;
            }

            return false;
        }

        /// <summary>
        /// Users in lines are matched by RefUser alone and no per-item comparer runs. As with
        /// authorized states, repeated RefUser values on the current side can all match a single
        /// back-office entry.
        /// </summary>
        public bool UserInLinesAreEqual(WorkOrder currentInstance, WorkOrder backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                var equal = true;

                if ((CurrentInstance.UsersInLines == null || CurrentInstance.UsersInLines.Count == 0) && (BackOfficeInstance.UsersInLines == null || BackOfficeInstance.UsersInLines.Count == 0))
                    equal = true;
                else if (CurrentInstance.UsersInLines == null || BackOfficeInstance.UsersInLines == null || CurrentInstance.UsersInLines.Count != BackOfficeInstance.UsersInLines.Count)
                    equal = false;
                else
                    foreach (var wous in CurrentInstance.UsersInLines)
                    {
                        // Only the presence of each RefUser matters here. Other fields of the
                        // entry are not compared.
                        var found = BackOfficeInstance.UsersInLines.FirstOrDefault(x => x.RefUser == wous.RefUser);
                        if (found == null)
                        {
                            equal = false;
                            break;
                        }
                    }

                return equal;
            }

            return false;
        }

        /// <summary>
        /// Header comparison registered under WorkOrderBase. The &amp;&amp; chain short-circuits,
        /// so comparison stops at the first differing field and later fields are not evaluated.
        /// </summary>
        bool BaseIsEqual()
        {
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                // Text fields go through StringHelper.StringAreBackOfficeEqual. RefNode, RefAsset
                // and RefComponent are compared with ==, and DueStartDate is compared with Equals.
                // Only the fields listed here affect the result.
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id) &&
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.Code, BackOfficeInstance.Code) &&
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.Title, BackOfficeInstance.Title) &&
                CurrentInstance.RefNode == BackOfficeInstance.RefNode &&
                CurrentInstance.RefAsset == BackOfficeInstance.RefAsset &&
                CurrentInstance.RefComponent == BackOfficeInstance.RefComponent &&
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefState, BackOfficeInstance.RefState) &&
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefType, BackOfficeInstance.RefType) &&
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefTechnology, BackOfficeInstance.RefTechnology) &&
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefPriority, BackOfficeInstance.RefPriority) &&
                CurrentInstance.DueStartDate.Equals(BackOfficeInstance.DueStartDate) &&
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.IssuerFirstName, BackOfficeInstance.IssuerFirstName) &&
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.IssuerLastName, BackOfficeInstance.IssuerLastName) &&
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.Comment, BackOfficeInstance.Comment) &&
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.AssetTree, BackOfficeInstance.AssetTree) &&
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.ComponentTree, BackOfficeInstance.ComponentTree) &&
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.AssetPlaceName, BackOfficeInstance.AssetPlaceName) &&
                StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefBody, BackOfficeInstance.RefBody);
            }

            // Reached when either work order is null, so the header check fails rather than
            // throwing.
            return false;
        }

        /// <summary>
        /// Checks Files first and then RelatedFiles. A mismatch in Files returns false at once. The
        /// RelatedFiles result becomes the final answer only when Files matched.
        /// </summary>
        bool FilesAreEqual()
        {
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                var equal = true;

                // Unlike the other collection checks, a failure here returns immediately instead
                // of setting equal. RelatedFiles is then never examined.
                if ((CurrentInstance.Files == null || CurrentInstance.Files.Count == 0) && (BackOfficeInstance.Files == null || BackOfficeInstance.Files.Count == 0))
                    equal = true;
                else if (CurrentInstance.Files == null || BackOfficeInstance.Files == null || CurrentInstance.Files.Count != BackOfficeInstance.Files.Count)
                    return false;
                else
                    foreach (var wof in CurrentInstance.Files)
                    {
                        // Files are paired by DownloadUrl compared with ==, so a file whose
                        // download address changed is reported as missing.
                        var found = BackOfficeInstance.Files.FirstOrDefault(x => x.DownloadUrl == wof.DownloadUrl);
                        if (found == null)
                            return false;
                        else
                        {
                            var resFilesEqual = woFileComparisonService.IsEqual(wof, found);

                            if (!resFilesEqual)
                                return false;
                        }
                    }

                // The equal variable is still true here, because every failure in the Files block
                // returned directly. This block alone now decides the result.
                if ((CurrentInstance.RelatedFiles == null || CurrentInstance.RelatedFiles.Count == 0) && (BackOfficeInstance.RelatedFiles == null || BackOfficeInstance.RelatedFiles.Count == 0))
                    equal = true;
                else if (CurrentInstance.RelatedFiles == null || BackOfficeInstance.RelatedFiles == null || CurrentInstance.RelatedFiles.Count != BackOfficeInstance.RelatedFiles.Count)
                    equal = false;
                else
                    foreach (var wof in CurrentInstance.RelatedFiles)
                    {
                        // Related files are paired by DownloadUrl like the Files block. Each pair
                        // is then compared by woRelatedFileComparisonService.
                        var found = BackOfficeInstance.RelatedFiles.FirstOrDefault(x => x.DownloadUrl == wof.DownloadUrl);
                        if (found == null)
                        {
                            equal = false;
                            break;
                        }
                        else
                        {
                            var woRelatedFilesEqual = woRelatedFileComparisonService.IsEqual(wof, found);

                            if (!woRelatedFilesEqual)
                            {
                                equal = false;
                                break;
                            }
                        }
                    }

                // Returns true only when both Files and RelatedFiles matched or were empty on both
                // sides.
                return equal;
            }

            return false;
        }

        /// <summary>
        /// Job task check registered under WorkOrderJobTasks. It uses the dedicated
        /// IWOJobTaskComparisonService instead of a generic back-office comparer.
        /// </summary>
        bool JobTasksAreEqual()
        {
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                var equal = true;

                if ((CurrentInstance.JobTasks == null || CurrentInstance.JobTasks.Count == 0) && (BackOfficeInstance.JobTasks == null || BackOfficeInstance.JobTasks.Count == 0))
                    equal = true;
                else if (CurrentInstance.JobTasks == null || BackOfficeInstance.JobTasks == null || CurrentInstance.JobTasks.Count != BackOfficeInstance.JobTasks.Count)
                    equal = false;
                else
                    foreach (var task in CurrentInstance.JobTasks)
                    {
                        // Job tasks are paired by Id. The first back-office job task with that Id
                        // is the one compared.
                        var found = BackOfficeInstance.JobTasks.FirstOrDefault(x => x.Id == task.Id);
                        if (found == null)
                        {
                            equal = false;
                            break;
                        }
                        else
                        {
                            // The job task service decides equality for each matched pair, and the
                            // first false ends the loop.
                            var isEqual = woJobTaskComparisonService.IsEqual(task, found);

                            if (!isEqual)
                            {
                                equal = false;
                                break;
                            }
                        }
                    }

                return equal;
            }

            return false;
        }

        /// <summary>
        /// Task check registered under WorkOrderTasks. It is reached directly through Checks or
        /// through the public TasksAreEqual after that method stores the pair.
        /// </summary>
        bool TasksAreEqual()
        {
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                var equal = true;

                if ((CurrentInstance.Tasks == null || CurrentInstance.Tasks.Count == 0) && (BackOfficeInstance.Tasks == null || BackOfficeInstance.Tasks.Count == 0))
                    equal = true;
                else if (CurrentInstance.Tasks == null || BackOfficeInstance.Tasks == null || CurrentInstance.Tasks.Count != BackOfficeInstance.Tasks.Count)
                    equal = false;
                else
                    foreach (var task in CurrentInstance.Tasks)
                    {
                        // Tasks are paired by Id, so their order in the two lists does not affect
                        // the result.
                        var found = BackOfficeInstance.Tasks.FirstOrDefault(x => x.Id == task.Id);
                        if (found == null)
                        {
                            equal = false;
                            break;
                        }
                        else
                        {
                            // The first task that woTaskComparisonService reports as different
                            // makes the whole collection unequal, and no further tasks are
                            // compared.
                            var taskIsEqual = woTaskComparisonService.IsEqual(task, found);

                            if (!taskIsEqual)
                            {
                                equal = false;
                                break;
                            }
                        }
                    }

                return equal;
            }

            return false;
        }
    }
}
