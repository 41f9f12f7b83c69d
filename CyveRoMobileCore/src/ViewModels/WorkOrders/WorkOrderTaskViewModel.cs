/*
 * Shows the tasks of one work-order job as a list of child edit view models and returns the ones
 * that were validated. Prepare stores the parameter. Initialize then builds one
 * WorkOrderTaskEditViewModel for each WOJobTaskVM line of Parameter.Job.JobTasks, gives each child
 * a copy of its task values plus the matching work-order task, and raises ChildLoaded once all
 * children are ready. Children and lines are paired by position, so the order of Childs must match
 * the order of the WOJobTaskVM lines. On validation, values from the qualifying children are
 * written back onto their lines, and those lines are returned as a ListWOJobTaskVM through the
 * navigation close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Models;
using MvvmCross.IoC;
using DMA.Common.Models;
using Microsoft.Extensions.Logging;
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderTaskViewModel : ParentViewModel<WorkOrderTaskChildViewModel>,
        IMvxViewModel<WorkOrderTaskViewModelParameter>, IMvxViewModelResult<ListWOJobTaskVM>
    {
        /// <summary>
        /// Used for ValidateLabel; it is injected separately from transService, which goes to the
        /// base class.
        /// </summary>
        private readonly ITranslationsService _translationsService;

        /// <summary>
        /// Children are matched to the WOJobTaskVM lines of this list by position, so those lines and
        /// Childs must stay in the same order and have the same length.
        /// </summary>
        IList<IBaseVMLine> GetJobTasks() => Parameter.Job.JobTasks;

        public WorkOrderTaskViewModel(ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService, IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            ILoggerProvider loggerProvider,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            INewControlService newControlService,
            IMvxIoCProvider mvxIoCProvider, ITranslationsService translationsService) : base(checkAuthService,
        progressView, messDial, transService, backOfficeConfigService,
        navigationService, loggerProvider, cultureAndGlobalizationService, newControlService,
        mvxIoCProvider)
        {
            _translationsService = translationsService;
        }

        /// <summary>
        /// Set only after every child has been created and initialized in CreateChilds, and read
        /// through AreChildLoaded.
        /// </summary>
        private bool _areChildLoaded;
        public override event EventHandler ChildLoaded;
        public override bool AreChildLoaded { get { return _areChildLoaded; } }

        #region ViewModel interactions properties

        /// <summary>
        /// When the caller sets this, ViewDestroy completes it with an empty list if the view
        /// finishes without a result.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        private WorkOrderTaskViewModelParameter _parameter;
        public WorkOrderTaskViewModelParameter Parameter => _parameter;

        #endregion

        #region Private Methodes
        private void SetParameter(WorkOrderTaskViewModelParameter parameter) => _parameter = parameter;
        #endregion

        /// <summary>
        /// Uses the job description when it is non-empty, otherwise the job code, otherwise an
        /// empty string; for example, Description "" and Code "J1" gives "J1".
        /// </summary>
        public override string TitleView => (!string.IsNullOrEmpty(Parameter.Job.Description) ? Parameter.Job.Description : Parameter.Job.Code) ?? string.Empty;

        public string ValidateLabel => _translationsService.GetLabel(Label.Validate);

        public override async Task Initialize()
        {
            await base.Initialize();
            await CreateChilds();
        }

        /// <summary>
        /// A null parameter is replaced by an empty one, so Parameter is not null after Prepare.
        /// </summary>
        public void Prepare(WorkOrderTaskViewModelParameter parameter) => SetParameter(parameter ?? new WorkOrderTaskViewModelParameter());

        public override void ViewDestroy(bool viewFinishing)
        {
            // Only a finishing view completes the source, and only if it is still pending, so the
            // waiting caller receives an empty list instead of waiting on.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetResult(new ListWOJobTaskVM());
            }
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// True when the order is not terminated or the job has no work model, and the screen
        /// allows responses. For example, a terminated order with a work model gives false, while a
        /// terminated order without one gives Parameter.IsResponseEnabled.
        /// </summary>
        private bool EditCanBeExecuted(bool hasBeenTerminated, bool responseIsEnabled) => (!hasBeenTerminated || !responseIsEnabled) && Parameter.IsResponseEnabled;

        /// <summary>
        /// Prepares and initializes one child from the WOJobTaskVM line at the child's position in
        /// Childs. The child must already be in Childs, or IndexOf returns -1 and ElementAt throws.
        /// </summary>
        private async Task CreateTasksChilds(WorkOrderTaskChildViewModel child)
        {
            var index = Childs.IndexOf(child);
            var task = GetJobTasks().OfType<WOJobTaskVM>().ElementAt(index);

            // Certains champs doivent restés couplés à la famille de tâche pour ne pas risquer les pertes d'informations 
            // L'information sera re-triée au moment du retour dans le parent. 

            var taskValues = new DMA.Common.Models.WorkOrderJobTask
            {
                ChoiceValue = task.task.ChoiceValue,
                Title = task.task.Title,
                Comment = task.task.Comment,
                Description = task.task.Description,
                Duration = task.task.Duration,
                Id = task.task.Id,
                JobId = task.task.JobId,
                Position = task.task.Position,
                DisplayablePosition = task.task.DisplayablePosition,
                TaskType = task.task.TaskType,
                MeasureId = task.task.MeasureId,
                MeasureValue = task.task.MeasureValue,
                MeterId = task.task.MeterId,
                MeterValue = task.task.MeterValue,
                NotFeasible = task.task.NotFeasible,
                ReadingDateTime = task.task.ReadingDateTime
            };

            // Finds the work order's copy of this task by job id and then by task id; the result
            // is null when either one is missing.
            var taskProperties = Parameter.WOrder.JobTasks.FirstOrDefault(UI => UI.Id == task.task.JobId)?.Tasks?.FirstOrDefault(UI => UI.Id == task.task.Id);

            WorkOrderTaskEditViewModelParameter parameters = new WorkOrderTaskEditViewModelParameter
            {
                AssetId = Parameter.WOrder.AssetId,
                BodyId = Parameter.WOrder.RefBody,
                IsResponseEnabled = EditCanBeExecuted(Parameter.WOrder.HasBeenTerminated, Parameter.Job.HasWorkModel),
                WorkOrderJobTask = taskValues,
                WOJobTask = taskProperties
            };

            child.Prepare(parameters);
            await child.Initialize();
        }

        /// <summary>
        /// Keeps only the children that pass CanExecuteValid and copies their editable fields back
        /// onto the matching lines: duration, measure, meter, choice, comment, not-feasible flag
        /// and reading time. It then closes the view with those lines as the result. Title,
        /// description, position and ids are not copied back.
        /// </summary>
        public async Task ExecuteValid()
        {
            ListWOJobTaskVM JTVM = new ListWOJobTaskVM
            {
                workOrderJobTasks = new List<WOJobTaskVM>()
            };

            // The loop casts each child to WorkOrderTaskEditViewModel, which is the type
            // CreateChilds constructs.
            foreach (WorkOrderTaskEditViewModel child in Childs)
            {
                if (child != null)
                {
                    if (child.CanExecuteValid())
                    {
                        child.ExecuteValid();
                        // Uses the same positional pairing as CreateTasksChilds.
                        var index = Childs.IndexOf(child);
                        var task = GetJobTasks().OfType<WOJobTaskVM>().ElementAt(index);
                        task.task.Duration = child.WorkOrderJobTask.Duration;
                        task.task.MeasureId = child.WorkOrderJobTask.MeasureId;
                        task.task.MeasureValue = child.WorkOrderJobTask.MeasureValue;
                        task.task.MeterId = child.WorkOrderJobTask.MeterId;
                        task.task.MeterValue = child.WorkOrderJobTask.MeterValue;
                        task.task.ChoiceValue = child.WorkOrderJobTask.ChoiceValue;
                        task.task.Comment = child.WorkOrderJobTask.Comment;
                        task.task.NotFeasible = child.WorkOrderJobTask.NotFeasible;
                        task.task.ReadingDateTime = child.WorkOrderJobTask.ReadingDateTime;

                        JTVM.workOrderJobTasks.Add(task);
                    }
                }
            }

            await NavigationService.Close(this, JTVM);
        }

        /// <summary>
        /// Créer les vues enfants et les ajouter à la ViewModel parent en cours. 
        /// </summary>
        protected async Task CreateChilds()
        {
            // One request is made per WOJobTaskVM line, in list order, so the n-th child matches
            // the n-th such line.
            var childViewModelRequests = new List<Tuple<Type>>();
            if (GetJobTasks().Any())
            {
                foreach (var child in GetJobTasks())
                {
                    if (child is WOJobTaskVM)
                    {
                        // Only WOJobTaskVM lines get a child. Other line types are skipped by the
                        // index pairing used later.
                        childViewModelRequests.Add(new Tuple<Type>(typeof(WorkOrderTaskEditViewModel)));
                    }
                }
            }

            foreach (var childRequest in childViewModelRequests)
            {
                var child = mvxIoCProvider.IoCConstruct(childRequest.Item1) as WorkOrderTaskChildViewModel;

                child.ParentViewModel = this;
                // The child must be added before CreateTasksChilds runs, because that method finds
                // the child's line by its index in Childs.
                Childs.Add(child);

                await CreateTasksChilds(child);

            }
            // Each child is awaited in turn, so ChildLoaded listeners see every child already
            // initialized.
            _areChildLoaded = true;
            ChildLoaded?.Invoke(this, EventArgs.Empty);
        }

        IMvxAsyncCommand _validCommand;
        public IMvxAsyncCommand ValidCommand
        {
            get
            {
                // Created once and then reused; it can execute when at least one child can
                // validate.
                _validCommand = _validCommand ?? new MvxAsyncCommand(ExecuteValid, () => Childs.Any(o => o.CanExecuteValid()));
                return _validCommand;
            }
        }
    }
}
