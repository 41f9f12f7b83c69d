/*
 * Builds the list of jobs shown on a work order's tasks screen and handles taps on its rows. Jobs
 * come from the report's job tasks, and each gets its tasks and then the files of the matching
 * order job. Task responses and, when the back-office parameter asks for it, the order's asset are
 * loaded in InitializeChild. Both are handed to every task row, so that call must finish before
 * Jobs is first read. Tapping a task opens an edit screen and copies the edited values back into
 * the row. The row is then redrawn through the ReloadRow interaction, and the parent is told that
 * it changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common.Enums;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Interactions;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public sealed class WorkOrderTasksViewModel : WorkOrderChildViewModel
    {
        private readonly IAssetsService assetsService;
        private readonly IDownloadFileService downloadFileService;
        private readonly IMessageDialog messDial;
        private readonly IMvxNavigationService navigationService;
        private readonly ITaskResponseService taskResponseService;
        private readonly ITranslationsService transService;
        private readonly IViewFileService viewFileService;
        /// <summary>
        /// Left null unless SearchAssetReadable is set, in which case GetAssetReadableName returns
        /// an empty string for every reading.
        /// </summary>
        private BackOfficeAsset asset;
        private IMvxAsyncCommand<IBaseVMLine> cellClickCommand;
        private MvxInteraction<ReloadRowInteraction> reloadRow;
        /// <summary>
        /// Set in InitializeChild and passed by reference to every WOJobTaskVM built in Jobs.
        /// </summary>
        private IDictionary<JobTaskType, List<TaskResponse>> taskResponses;
        /// <summary>
        /// Read once in the constructor, so later changes to the back-office parameters are not
        /// seen by this instance.
        /// </summary>
        private WorkOrderJobTaskParameters workOrderJobTaskParameters;

        /// <summary>
        ///     Initializes a new instance of the <see cref="WorkOrderTasksViewModel" /> class.
        /// </summary>
        /// <param name="checkAuthService">The check authentication service.</param>
        /// <param name="currentEditingDocument">The current editing document.</param>
        /// <param name="downloadFileService">The download file service.</param>
        /// <param name="viewFileService">The view file service.</param>
        /// <param name="messDial">The message dialog service.</param>
        /// <param name="transService">The translations service.</param>
        /// <param name="mvxLogProvider">The mvx log provider.</param>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="taskResponseService">The task response service.</param>
        /// <param name="newControlService">The new control service.</param>
        /// <param name="assetsService">The assets service.</param>
        /// <param name="backOfficeParametersService">The back office parameters service.</param>
        public WorkOrderTasksViewModel(
            ICheckAuthService checkAuthService,
            ICurrentEditingDocument currentEditingDocument,
            IDownloadFileService downloadFileService,
            IViewFileService viewFileService,
            IMessageDialog messDial,
            ITranslationsService transService,
            IMvxLogProvider mvxLogProvider,
            IMvxNavigationService navigationService,
            ITaskResponseService taskResponseService,
            INewControlService newControlService,
            IAssetsService assetsService,
            IBackOfficeParametersService backOfficeParametersService)
            : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.messDial = messDial;
            this.transService = transService;
            this.downloadFileService = downloadFileService;
            this.viewFileService = viewFileService;
            this.navigationService = navigationService;
            this.taskResponseService = taskResponseService;
            this.assetsService = assetsService;

            workOrderJobTaskParameters = backOfficeParametersService.GetWorkOrderJobTaskParameters();
        }

        /// <summary>
        /// Created on first access and then reused.
        /// </summary>
        public IMvxAsyncCommand<IBaseVMLine> CellClickCommand =>
            cellClickCommand ?? (cellClickCommand = new MvxAsyncCommand<IBaseVMLine>(ExecuteCellClickedAsync));

        /// <summary>
        /// Cache for Jobs: null means the list is rebuilt on the next read, and
        /// RaiseAllPropertiesChanged resets it.
        /// </summary>
        private List<WOJobVM> jobs = null;
        public IEnumerable<WOJobVM> Jobs
        {
            get
            {
                if (jobs == null)
                {
                    // Fetched once per rebuild and shared by every task row.
                    var refStr = transService.GetLabel(Label.MODULE_WORKORDER_REFERENCE);
                    jobs = new List<WOJobVM>();
                    if (WReport.JobTasks != null && WReport.JobTasks.Any())
                    {
                        var isFirst = true;
                        // With exactly one job, every WOJobVM gets false as its second argument;
                        // with two or more, every one gets true.
                        var isSingleJobArray = WReport.JobTasks.Count() == 1;
                        // Jobs are ordered by Code. Entries that share an Id are merged into one
                        // WOJobVM by the check below, and their tasks and files are appended to
                        // it.
                        foreach (var job in WReport.JobTasks.OrderBy(o => o.Code))
                        {
                            //search for the job in the wo, to add its files
                            var boJob = WOrder.JobTasks.FirstOrDefault(x => x.Id == job.Id);
                            if (!jobs.Any(j => j.JobId == job.Id))
                            {
                                // mark the last line of the preceding job
                                var lastJob = jobs.LastOrDefault();
                                // Marks IsLast on the final row of the previous job when a new job
                                // starts. That row may be a file row, since files are appended
                                // after tasks.
                                if (lastJob != null)
                                {
                                    var lastJobTask = lastJob.JobTasks.LastOrDefault();
                                    if (lastJobTask != null) lastJobTask.IsLast = true;
                                }

                                jobs.Add(new WOJobVM(job, !isSingleJobArray));
                                // Restarts the alternation so the first task of each new job gets
                                // true.
                                isFirst = true;
                            }

                            var currJob = jobs.FirstOrDefault(j => j.JobId == job.Id);

                            // Tasks follow Position order, and isFirst alternates along them: for
                            // three tasks the flags are true, false, true. A merged duplicate job
                            // continues the alternation from where it stopped.
                            foreach (var task in job.Tasks.OrderBy(o => o.Position))
                            {
                                currJob.JobTasks.Add(new WOJobTaskVM(task, taskResponses, currJob, isFirst,
                                    ResponseEnabled, GetAssetReadableName, refStr));
                                isFirst = !isFirst;
                            }

                            if (boJob != null)
                            {
                                // Writes an empty list back onto the order's job when Files is
                                // null, so the loop below never sees null.
                                boJob.Files = boJob.Files ?? new List<WOJobTaskFile>();
                                // File rows alternate on their own, starting with IsEven false:
                                // three files give false, true, false, whatever the task rows did.
                                var isFileFirst = false;
                                foreach (var downfile in boJob.Files)
                                {
                                    currJob.JobTasks.Add(new DownloadedFileVM<WOJobTaskFile>(downfile,
                                        downloadFileService, messDial, transService) {IsEven = isFileFirst});
                                    isFileFirst = !isFileFirst;
                                }
                            }
                        }
                    }
                }

                return jobs;
            }
        }

        public IMvxInteraction<ReloadRowInteraction> ReloadRow
        {
            get
            {
                // Created on first read. The click handler raises it only once it exists, so row
                // reloads start only after the view has read this property.
                reloadRow = reloadRow ?? new MvxInteraction<ReloadRowInteraction>();
                return reloadRow;
            }
        }

        public override string ViewTitle => transService.GetLabel(Label.WOEDIT_TITLE_TASKS).ToUpper();

        /// <summary>
        /// The base initialization runs first. Responses are then loaded, and the asset with its
        /// children only when the parameter asks for it; all must be ready before Jobs builds rows.
        /// </summary>
        public override async System.Threading.Tasks.Task InitializeChild()
        {
            await base.InitializeChild();
            taskResponses = await taskResponseService.GetResponseByTaskType();
            if (workOrderJobTaskParameters.SearchAssetReadable)
                asset = await assetsService.GetAssetWithChilds(WOrder.AssetId);
        }

        public override Task RaiseAllPropertiesChanged()
        {
            // Dropping the cache makes the raised Jobs notification rebuild the rows from the
            // current report.
            jobs = null;
            return base.RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Runs after a task edit returns a result: the parent is flagged for update and a sync is
        /// requested.
        /// </summary>
        private void ExecuteChoose()
        {
            ParentNeedUpdate();
            SetSyncWanted();
        }

        public bool ResponseEnabled => ViewIsEnabled;

        /// <summary>
        /// Null input does nothing. File rows open the file, task rows open the edit screen, and
        /// any other row type is ignored.
        /// </summary>
        private async Task ExecuteCellClickedAsync(IBaseVMLine o)
        {
            if (o != null)
            {
                if (o is DownloadedFileVM f)
                {
                    ExecuteViewDownloadedFile(f);
                    return;
                }

                if (o is WOJobTaskVM woJobTaskVM)
                {
                    // The edit screen gets a fresh WorkOrderJobTask filled from the row's task, so
                    // the row itself changes only when a result comes back.
                    var workOrderJobTask = new WorkOrderJobTask
                    {
                        ChoiceValue = woJobTaskVM.task.ChoiceValue,
                        Title = woJobTaskVM.task.Title,
                        Comment = woJobTaskVM.task.Comment,
                        Description = woJobTaskVM.task.Description,
                        Duration = woJobTaskVM.task.Duration,
                        Id = woJobTaskVM.task.Id,
                        JobId = woJobTaskVM.task.JobId,
                        Position = woJobTaskVM.task.Position,
                        DisplayablePosition = woJobTaskVM.task.DisplayablePosition,
                        TaskType = woJobTaskVM.task.TaskType,
                        MeasureId = woJobTaskVM.task.MeasureId,
                        MeasureValue = woJobTaskVM.task.MeasureValue,
                        MeterId = woJobTaskVM.task.MeterId,
                        MeterValue = woJobTaskVM.task.MeterValue,
                        NotFeasible = woJobTaskVM.task.NotFeasible,
                        ReadingDateTime = woJobTaskVM.task.ReadingDateTime
                    };
                    // The matching task on the order, found by job Id and then task Id; null when
                    // either lookup fails.
                    var jobTask = WOrder.JobTasks.FirstOrDefault(x => x.Id == woJobTaskVM.task.JobId)?.Tasks
                        ?.FirstOrDefault(x => x.Id == woJobTaskVM.task.Id);
                    var parameter = new WorkOrderTaskEditViewModelParameter
                    {
                        AssetId = WOrder.AssetId,
                        BodyId = WOrder.RefBody,
                        IsResponseEnabled = ResponseEnabled,
                        WorkOrderJobTask = workOrderJobTask,
                        WOJobTask = jobTask
                    };
                    // A TaskCanceledException during navigation is swallowed, leaving the row
                    // unchanged and skipping the parent update.
                    try
                    {
                        WorkOrderJobTask result = await navigationService
                            .Navigate<WorkOrderTaskEditViewModel, WorkOrderTaskEditViewModelParameter, WorkOrderJobTask>(
                                parameter);
                        // A null result leaves the task untouched and skips the reload and the
                        // parent notification.
                        if (result != null)
                        {
                            // Only the response fields are copied back; Title, Description,
                            // Position and the Ids stay as they were.
                            woJobTaskVM.task.Duration = result.Duration;
                            woJobTaskVM.task.MeasureId = result.MeasureId;
                            woJobTaskVM.task.MeasureValue = result.MeasureValue;
                            woJobTaskVM.task.MeterId = result.MeterId;
                            woJobTaskVM.task.MeterValue = result.MeterValue;
                            woJobTaskVM.task.ChoiceValue = result.ChoiceValue;
                            woJobTaskVM.task.Comment = result.Comment;
                            woJobTaskVM.task.NotFeasible = result.NotFeasible;
                            woJobTaskVM.task.ReadingDateTime = result.ReadingDateTime;
                            await woJobTaskVM.RaiseAllPropertiesChanged();
                            // Completed of the owning job is raised again because editing one task
                            // can change it.
                            await woJobTaskVM.JobVM.RaisePropertyChanged(nameof(woJobTaskVM.JobVM.Completed));

                            if (reloadRow != null)
                            {
                                // Section is the job's index in the cached list and Row is the
                                // task's index in that job's Childs. For example, the third child
                                // of the second job gives Section 1 and Row 2. The reload is
                                // skipped when either index is missing.
                                var getIndexSection = jobs.IndexOf(woJobTaskVM.JobVM);
                                if (getIndexSection != -1)
                                {
                                    var getIndexRow = woJobTaskVM.JobVM.Childs.IndexOf(woJobTaskVM);
                                    if (getIndexRow != -1)
                                    {
                                        reloadRow.Raise(new ReloadRowInteraction
                                        {
                                            Section = getIndexSection,
                                            Row = getIndexRow
                                        });
                                    }
                                }
                            }

                            ExecuteChoose();
                        }
                    }
                    catch (TaskCanceledException)
                    {
                    }
                }
            }
        }

        private void ExecuteViewDownloadedFile(DownloadedFileVM f)
        {
            // Only files whose IsDownloaded is true are opened; taps on other file rows do
            // nothing.
            if (f?.DFile?.IsDownloaded == true) viewFileService.ViewFile(f.DFile);
        }

        /// <summary>
        /// Passed to each task row to turn a reading id into a name from the loaded asset. Empty or
        /// null ids, task types other than Measure and Meter, a missing asset and ids not found all
        /// return an empty string.
        /// </summary>
        private string GetAssetReadableName(JobTaskType jobTaskType, string readableId)
        {
            if (string.IsNullOrEmpty(readableId))
                return string.Empty;

            switch (jobTaskType)
            {
                case JobTaskType.Measure:
                    // Measures match on MeasureId, while meters below match on Id.
                    return asset?.Measures.FirstOrDefault(x => x.MeasureId == readableId)?.Name ?? string.Empty;
                case JobTaskType.Meter:
                    return asset?.Meters.FirstOrDefault(x => x.Id == readableId)?.Name ?? string.Empty;
                default:
                    return string.Empty;
            }
        }
    }
}
