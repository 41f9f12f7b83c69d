/*
 * Backs the screen for editing one work-order job task. Prepare stores the task parameter, and
 * Initialize then calls UpdateTaskAsync. That step either loads the choice responses for plain
 * tasks, or loads the asset's measures or meters for Measure and Meter tasks, and copies the saved
 * reading into the backing fields. User edits arrive as text through the string properties, and
 * the ManageReading* helpers parse that text into typed fields. CanExecuteValid checks that every
 * field parses, and ExecuteValid writes the typed values back onto parameter.WorkOrderJobTask.
 * Prepare must run before Initialize and before any property is read, because nearly every member
 * dereferences parameter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.ViewModels;

using Microsoft.Extensions.Logging;
using DMA.Common.Enums;
using DMA.Common.Models;
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    /// <summary>
    /// Child view model whose state lives partly in its own backing fields and partly on the task
    /// object it receives. The typed fields reach that task object only when ExecuteValid copies
    /// them over.
    /// </summary>
    public class WorkOrderTaskChildViewModel : ChildViewModel
    {
        private readonly IAssetsService assetsService;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly ICurrentUserService currentUserService;
        private readonly IMessageDialog messageDialog;
        private readonly ITaskResponseService taskResponseService;
        private readonly ITranslationsService translationsService;
        #region private properties

        /// <summary>
        /// Read once in the constructor and used by CommentVisible and DurationVisible.
        /// ManageReadingDurationNotNull fetches the parameters from the service again on each call
        /// instead of using this copy.
        /// </summary>
        private readonly WorkOrderJobTaskParameters workOrderJobTaskParameters;
        /// <summary>
        /// Set to true by ManageMeasure or ManageMeter when the saved task (parameter.WOJobTask)
        /// already has a value or is marked not feasible. Nothing in this class sets it back to
        /// false, and while it is true NotFeasibleEnabled and ReadingResponseEnabled stay false.
        /// </summary>
        private bool notFeasibleLocked;

        #region AssetReadable
        /// <summary>
        /// Asset loaded by ManageMeasure or ManageMeter, or a placeholder asset when the service
        /// returns null. UpdateTaskAsync clears it for tasks that take no reading.
        /// </summary>
        private BackOfficeAsset boAsset;
        /// <summary>
        /// The measure or meter chosen for the reading. An Id equal to EmptyTask.Id marks the
        /// placeholder entry, which ReadableResponseEnabled and ExecuteValid treat the same as
        /// having no selection.
        /// </summary>
        private IBackOfficeAssetReadable currentReadable;
        #endregion AssetReadable

        /// <summary>
        /// Awaitable result for whoever opened this view. ViewDestroy cancels it if the view
        /// finishes while it is still pending.
        /// </summary>
        private TaskCompletionSource<object> closeCompletionSource;

        private WorkOrderTaskEditViewModelParameter parameter;
        /// <summary>
        /// Starts as a one-item list holding the placeholder. UpdateTaskAsync replaces it with the
        /// service's responses for plain tasks, or with a new placeholder-only list for reading
        /// tasks.
        /// </summary>
        private IList<TaskResponse> taskResponses = new List<TaskResponse> { EmptyTask };
        #region Commands
        private MvxCommand clearReadingDateTimeCommand;
        private MvxAsyncCommand editReadingDateCommand;
        private MvxAsyncCommand editReadingTimeCommand;
        private MvxCommand notFeasibleCommand;
        #endregion
        #region ReadingResponse
        /// <summary>
        /// Last duration that parsed. It changes only when DurationString parses, so invalid text
        /// leaves the previous number here.
        /// </summary>
        private int duration;
        /// <summary>
        /// Each *String field holds the raw text bound to the view. The typed field beside it is
        /// updated only when that text parses, so the two can differ while the user types.
        /// </summary>
        private string durationString = string.Empty;
        private string measureValueString = string.Empty;
        private decimal? readingMeasureValue;
        private string readingMeterValueString = string.Empty;
        private long? readingMeterValue;
        private bool readingNotFeasible;
        /// <summary>
        /// Time of the reading. Edit dialogs set it, AddDateTimeIfNot stamps it when a value is
        /// first entered, and choosing another readable or toggling NotFeasible clears it.
        /// </summary>
        private DateTimeOffset? readingDateTime;
        /// <summary>
        /// Items offered in the readable picker. When a choice is possible, index 0 is the
        /// placeholder made by CreateEmptyMeasure or CreateEmptyMeter.
        /// </summary>
        private List<IBackOfficeAssetReadable> readables;
        /// <summary>
        /// Exposed as ReadingChoiceEnabed. It is true only when more than one readable is on offer,
        /// responses are enabled and no saved reading locks the task.
        /// </summary>
        private bool readingChoiceEnabled;
        
        #endregion

        #endregion private properties

        #region public constructor
        public WorkOrderTaskChildViewModel(ICheckAuthService checkAuthService,
                                        IMessageDialog messDial,
                                         ILoggerProvider loggerProvider,
                                        ICultureAndGlobalizationService cultureAndGlobalizationService,
                                        ITaskResponseService taskResponseService,
                                        IBackOfficeParametersService backOfficeParametersService,
                                        INewControlService newControlService,
                                        IAssetsService assetsService,
                                        ICurrentUserService currentUserService,
                                        IMvxIoCProvider mvxIoCProvider,
                                        ITranslationsService translationsService)
            : base(checkAuthService, loggerProvider, newControlService, mvxIoCProvider)
        {
            this.taskResponseService = taskResponseService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.assetsService = assetsService;
            this.currentUserService = currentUserService;
            this.translationsService = translationsService;
            messageDialog = messDial;
            // Fetched here so the visibility properties do not call the service on every binding
            // read.
            workOrderJobTaskParameters = this.backOfficeParametersService.GetWorkOrderJobTaskParameters();
        }
        #endregion


        #region CallBack return

        /// <summary>
        /// Plain pass-through to closeCompletionSource, assigned by the code that opens this view.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource
        {
            get => closeCompletionSource;
            set => closeCompletionSource = value;
        }
        #endregion CallBack return

        #region protected properties
        /// <summary>
        /// Builds a new instance on each access, so comparing against it by reference never
        /// matches. The code compares Id (and, in TaskValue, Value) instead. Its Id "-1" also
        /// serves as the placeholder Id for measures and meters.
        /// </summary>
        protected static TaskResponse EmptyTask =>
                        new TaskResponse { Id = "-1", Label = "selection", Order = 0, Value = 0 };

        protected WorkOrderTaskEditViewModelParameter Parameter => parameter;
        #endregion

        #region public override methods
        /// <summary>
        /// UpdateTaskAsync writes the backing fields directly and raises no notifications, so
        /// RaiseAllPropertiesChanged has to come last to refresh every binding.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            await UpdateTaskAsync();
            await RaiseAllPropertiesChanged();
        }

        public override Task InitializeChild()
        {
            return base.InitializeChild();
        }

        /// <summary>
        /// A null parameter is replaced by a default instance, so later reads of parameter itself
        /// do not throw.
        /// </summary>
        public virtual void Prepare(WorkOrderTaskEditViewModelParameter parameter)
        {
            this.parameter = parameter ?? new WorkOrderTaskEditViewModelParameter();
        }


        public override void ViewDestroy(bool viewFinishing)
        {
            // Only a finishing view cancels the pending result. A view destroyed for other reasons
            // leaves the caller waiting. IsCompleted is also true for faulted or cancelled tasks,
            // and TrySetCanceled does nothing on a completed task.
            if (viewFinishing &&
                CloseCompletionSource != null &&
                !CloseCompletionSource.Task.IsCompleted &&
                !CloseCompletionSource.Task.IsFaulted)
                CloseCompletionSource?.TrySetCanceled();
            base.ViewDestroy(viewFinishing);

        }
        #endregion public override methods

        #region public property commands
        public IMvxCommand ClearReadingDateTimeCommand
        {
            get
            {
                // Built on first access and cached, so RaiseCanExecuteChanged calls reach the same
                // instance the view holds. The command runs only while ReadingResponseEnabled is
                // true, and it clears both the date and the time.
                clearReadingDateTimeCommand = clearReadingDateTimeCommand ??
                    new MvxCommand(() =>
                    {
                        readingDateTime = null;
                        RaisePropertyChanged(() => ReadingDate);
                        RaisePropertyChanged(() => ReadingTime);
                    },
                                    () => ReadingResponseEnabled);
                return clearReadingDateTimeCommand;
            }
        }

        public IMvxAsyncCommand EditReadingDateCommand
        {
            get
            {
                editReadingDateCommand = editReadingDateCommand ??
                    new MvxAsyncCommand(async () =>
                    {
                        // The dialog opens on the existing reading converted to UTC, or on the
                        // service's current time when there is none.
                        var date = readingDateTime.HasValue ?
                            readingDateTime.Value.UtcDateTime :
                            cultureAndGlobalizationService.GetDateTimeNow();
                        var dtread = await messageDialog.AskDateAsync(date, translationsService.GetLabel(Label.Date),
                                                                                    translationsService.GetLabel(Label.Change));
                        // A DateTime.MinValue result is ignored and leaves the current reading
                        // time unchanged.
                        if (dtread != DateTime.MinValue)
                        {
                            // The chosen value is converted to local time and wrapped with the
                            // local offset. Times later than now are refused with a message, so a
                            // reading can never be dated in the future.
                            var chosenDateTimeOffset = new DateTimeOffset(dtread.ToLocalTime());
                            if (chosenDateTimeOffset <= cultureAndGlobalizationService.GetDateTimeOffsetNow())
                            {
                                readingDateTime = chosenDateTimeOffset;
                                await RaisePropertyChanged(() => ReadingDate);
                                await RaisePropertyChanged(() => ReadingTime);
                            }
                            else
                                messageDialog.SendMessage(translationsService.GetLabel(Label.InvalidDateHour));
                        }
                    },
                                    () => ReadingResponseEnabled);
                return editReadingDateCommand;
            }
        }

        public IMvxAsyncCommand EditReadingTimeCommand
        {
            get
            {
                // Works the same way as EditReadingDateCommand but asks for a time of day. The
                // same future-time check and MinValue handling apply.
                editReadingTimeCommand = editReadingTimeCommand ??
                    new MvxAsyncCommand(async () =>
                    {
                        var date = readingDateTime.HasValue ?
                            readingDateTime.Value.UtcDateTime :
                            cultureAndGlobalizationService.GetDateTimeNow();
                        var dtread = await messageDialog.AskTimeAsync(date, translationsService.GetLabel(Label.Time),
                                                                                    translationsService.GetLabel(Label.Change));
                        if (dtread != DateTime.MinValue)
                        {
                            var chosenDateTimeOffset = new DateTimeOffset(dtread.ToLocalTime());
                            if (chosenDateTimeOffset <= cultureAndGlobalizationService.GetDateTimeOffsetNow())
                            {
                                readingDateTime = chosenDateTimeOffset;
                                await RaisePropertyChanged(() => ReadingDate);
                                await RaisePropertyChanged(() => ReadingTime);
                            }
                            else
                                messageDialog.SendMessage(translationsService.GetLabel(Label.InvalidDateHour));
                        }

                    },
                                    () => ReadingResponseEnabled);
                return editReadingTimeCommand;
            }
        }


        public IMvxCommand NotFeasibleCommand
        {
            get
            {
                // Only flips NotFeasible. The setter clears the reading and refreshes the
                // dependent commands.
                notFeasibleCommand = notFeasibleCommand ??
                    new MvxCommand(() =>
                    {
                        NotFeasible = !NotFeasible;
                    },
                                    () => NotFeasibleEnabled);
                return notFeasibleCommand;
            }
        }
        #endregion public commands

        #region public properties
        public string Comment
        {
            // Comment reads and writes go straight to the task object, so they need no
            // ExecuteValid call to persist. Parameter and parameter refer to the same field.
            get => ((BaseJobTask)Parameter.WorkOrderJobTask).Comment;
            set
            {
                ((BaseJobTask)parameter.WorkOrderJobTask).Comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }
        public bool CommentVisible => workOrderJobTaskParameters?.DisplayComment ?? false;

        public string Description => parameter.WorkOrderJobTask.Description ?? string.Empty;

        public string DurationString
        {
            get => durationString;
            set
            {
                // The text is always stored. duration changes only when parsing succeeds with a
                // number: empty text while the duration is shown gives 0, and when the duration is
                // hidden the value is null and duration is left alone.
                SetProperty(ref durationString, value); int? val;
                if (ManageReadingDurationNotNull(out val) && val.HasValue)
                    duration = val.Value;

            }
        }

        public bool DurationVisible => workOrderJobTaskParameters?.DisplayDuration ?? false;

        /// <summary>
        /// Example: position "2" and title "Check" display as "2 - Check".
        /// </summary>
        public string Name => parameter.WorkOrderJobTask.DisplayablePosition + " - " + parameter.WorkOrderJobTask.Title;

        #region AssetReadable
        public List<IBackOfficeAssetReadable> AssetReadables
        {
            get => readables;
        }
        /// <summary>
        /// Picking another readable discards everything entered for the previous one. For Measure
        /// or Meter tasks the value and text are reset, and the date and not-feasible flag are
        /// cleared for every task type. Every dependent property and all four commands are then
        /// re-notified, because their enabled state depends on whether a real readable is selected.
        /// </summary>
        public IBackOfficeAssetReadable CurrentReadable
        {
            get => currentReadable;
            set
            {
                SetProperty(ref currentReadable, value);


                // Counter tasks also use the measure fields, but only Measure values are cleared
                // here.
                if (TaskType == JobTaskType.Measure)
                {
                    readingMeasureValue = null;
                    measureValueString = string.Empty;
                    RaisePropertyChanged(() => MeasureValueString);
                }
                else if (TaskType == JobTaskType.Meter)
                {
                    readingMeterValue = null;
                    readingMeterValueString = string.Empty;
                    RaisePropertyChanged(() => MeterValueString);
                }

                readingDateTime = null;
                readingNotFeasible = false;

                RaisePropertyChanged(() => ReadingResponseEnabled);
                RaisePropertyChanged(() => ReadingDate);
                RaisePropertyChanged(() => ReadingTime);
                RaisePropertyChanged(() => NotFeasible);
                RaisePropertyChanged(() => NotFeasibleEnabled);

                NotFeasibleCommand.RaiseCanExecuteChanged();
                EditReadingDateCommand.RaiseCanExecuteChanged();
                EditReadingTimeCommand.RaiseCanExecuteChanged();
                ClearReadingDateTimeCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion
        /// <summary>
        /// Counter is grouped with Measure, so it uses the measure text box, decimal parsing and
        /// MeasureValue. It has no readable picker and no not-feasible option.
        /// </summary>
        public bool IsMeasureType => TaskType == JobTaskType.Measure || TaskType == JobTaskType.Counter;
        public bool IsMeterType => TaskType == JobTaskType.Meter;


        public bool IsNoReadingType => !IsReadingType;
        public bool IsReadingType => IsMeasureType || IsMeterType;
        /// <summary>
        /// After the text is stored, a successful parse updates readingMeasureValue. Empty text
        /// parses as null and keeps the date. A real number stamps the current time when no date
        /// exists yet. Text that fails to parse keeps the last good value.
        /// </summary>
        public string MeasureValueString
        {
            get => measureValueString;
            set
            {
                SetProperty(ref measureValueString, value);

                decimal? dVal;
                if (ManageReadingMeasureValueDecimalNotNull(out dVal))
                {
                    readingMeasureValue = dVal;
                    if (readingMeasureValue.HasValue)
                        AddDateTimeIfNot();
                }
            }
        }
        /// <summary>
        /// Same flow as MeasureValueString, but it parses an integer into readingMeterValue.
        /// </summary>
        public string MeterValueString
        {
            get => readingMeterValueString;
            set
            {
                SetProperty(ref readingMeterValueString, value);

                long? dVal;
                if (ManageReadingMeterValueIntNotNull(out dVal))
                {
                    readingMeterValue = dVal;
                    if (readingMeterValue.HasValue)
                        AddDateTimeIfNot();
                }
            }
        }

        /// <summary>
        /// Applies only to Measure and Meter. Toggling in either direction clears the date and the
        /// entered value, because a reading and a not-feasible mark cannot both be given. The Meter
        /// branch sets the text to null rather than empty, and ManageReadingMeterValueIntNotNull
        /// treats both as no value.
        /// </summary>
        public bool NotFeasible
        {
            get => readingNotFeasible;
            set
            {
                SetProperty(ref readingNotFeasible, value);
                if (TaskType == JobTaskType.Measure || TaskType == JobTaskType.Meter)
                {
                    readingDateTime = null;
                    if (TaskType == JobTaskType.Measure)
                    {
                        readingMeasureValue = null;
                        measureValueString = string.Empty;
                        RaisePropertyChanged(() => MeasureValueString);
                    }
                    else if (TaskType == JobTaskType.Meter)
                    {
                        readingMeterValue = null;
                        readingMeterValueString = null;
                        RaisePropertyChanged(() => MeterValueString);
                    }
                    RaisePropertyChanged(() => ReadingResponseEnabled);
                    RaisePropertyChanged(() => ReadingDate);
                    RaisePropertyChanged(() => ReadingTime);
                    EditReadingDateCommand.RaiseCanExecuteChanged();
                    EditReadingTimeCommand.RaiseCanExecuteChanged();
                    ClearReadingDateTimeCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Uses ReadableResponseEnabled rather than ReadingResponseEnabled, so the toggle stays
        /// usable after it has been switched on.
        /// </summary>
        public bool NotFeasibleEnabled => ReadableResponseEnabled && !notFeasibleLocked;
        public bool NotFeasibleVisible => TaskType == JobTaskType.Measure || TaskType == JobTaskType.Meter;

        /// <summary>
        /// Measure and Meter need a real readable: not null, not empty and not the "-1"
        /// placeholder. They also need responses enabled on the parameter. Every other type,
        /// Counter included, depends only on the parameter flag.
        /// </summary>
        public bool ReadableResponseEnabled
        {
            get
            {
                if (TaskType == JobTaskType.Measure || TaskType == JobTaskType.Meter)
                    return !String.IsNullOrEmpty(currentReadable?.Id) &&
                        currentReadable.Id != EmptyTask.Id.ToString() &&
                        parameter.IsResponseEnabled;
                return parameter.IsResponseEnabled;
            }
        }
        /// <summary>
        /// Reflects readingChoiceEnabled as set in ManageMeasure and ManageMeter. It is false when
        /// there is zero or one candidate, or when the choice is locked.
        /// </summary>
        public bool ReadingChoiceEnabed => readingChoiceEnabled;
        public bool ReadingChoiceVisible => parameter.WorkOrderJobTask.TaskType == JobTaskType.Measure ||
                                           parameter.WorkOrderJobTask.TaskType == JobTaskType.Meter;
        public string ReadingDate =>
            readingDateTime.HasValue ?
                cultureAndGlobalizationService.DisplayDate(readingDateTime.Value) :
                String.Empty;
        /// <summary>
        /// Governs the date and time commands. A reading can be dated only when a readable is
        /// selected, the task is not locked and it is not marked not feasible.
        /// </summary>
        public bool ReadingResponseEnabled => ReadableResponseEnabled && !notFeasibleLocked && !readingNotFeasible;
        public string ReadingTime =>
            readingDateTime.HasValue ?
                cultureAndGlobalizationService.DisplayTime(readingDateTime.Value) :
                String.Empty;
        public bool ResponseEnabled => parameter.IsResponseEnabled;

        public IList<TaskResponse> TaskResponses => taskResponses;
        public JobTaskType TaskType => Parameter?.WorkOrderJobTask?.TaskType ?? default(JobTaskType);
        /// <summary>
        /// The getter matches the task's ChoiceValue, treating null as 0, against each response's
        /// Value. Example: ChoiceValue null returns the first response whose Value is 0, or a new
        /// placeholder if none has Value 0. The setter stores Int32.MinValue when the value is null
        /// or its Id is not in TaskResponses. Otherwise it stores the response's Value, so picking
        /// the placeholder from the list stores 0.
        /// </summary>
        public TaskResponse TaskValue
        {
            get =>
                TaskResponses.FirstOrDefault(c => c.Value == ((BaseJobTask)parameter.WorkOrderJobTask).ChoiceValue.GetValueOrDefault()) ??
                    EmptyTask;
            set
            {
                if (value == null || !TaskResponses.Any(c => c.Id == value.Id))
                    ((BaseJobTask)parameter.WorkOrderJobTask).ChoiceValue = Int32.MinValue;
                else
                    ((BaseJobTask)parameter.WorkOrderJobTask).ChoiceValue = value.Value;

                RaisePropertyChanged(() => TaskValue);
            }
        }

        /// <summary>
        /// Exposes the edited task object, the one ExecuteValid writes into, not the saved copy
        /// parameter.WOJobTask.
        /// </summary>
        public WorkOrderJobTask WorkOrderJobTask => Parameter.WorkOrderJobTask;

        #endregion public properties

        #region public label UI properties
        public string CommentLabel => translationsService.GetLabel(Label.DisplayComment);
        
        public string DurationLabel => translationsService.GetLabel(Label.Duration);
        public string DescriptionLabel => translationsService.GetLabel(Label.Description);
        /// <summary>
        /// Joins two translated labels with " - ", in the same order as Name.
        /// </summary>
        public string NameLabel => $"{translationsService.GetLabel(Label.EquipmentIdentification)} - {translationsService.GetLabel(Label.WorkOrderJobTask)}";
        public string NotFeasibleLabel => translationsService.GetLabel(Label.NotExecutable);
        public string TitleView => translationsService.GetLabel(Label.Information);
        public string ValidateLabel => translationsService.GetLabel(Label.Valid);
        public string ValueLabel => translationsService.GetLabel(Label.Value);

        public override string ViewTitle => String.Empty;
        #endregion

        #region public methods
        /// <summary>
        /// True only when responses are enabled and all three parsers accept their current text.
        /// The parsers also accept empty text and fields that do not apply to the task type. Their
        /// parsed values are discarded here.
        /// </summary>
        public bool CanExecuteValid()
        {
            int? durationInt;
            decimal? dValue;
            long? intValue;
            return ResponseEnabled &&
            ManageReadingDurationNotNull(out durationInt) &&
            ManageReadingMeasureValueDecimalNotNull(out dValue) &&
            ManageReadingMeterValueIntNotNull(out intValue);
        }

        /// <summary>
        /// Writes the cached typed fields rather than parsing again, so it relies on
        /// CanExecuteValid having confirmed the text. Otherwise the last good values are saved.
        /// </summary>
        public void ExecuteValid()
        {
            if (DurationVisible)
                ((BaseJobTask)parameter.WorkOrderJobTask).Duration = duration;


            // MeasureValue is written for both Measure and Counter. MeasureId, date and
            // not-feasible are written only for Measure with a BackOfficeAssetMeasure selected.
            // MeasureId takes the measure's MeasureId, not its Id, and is null for the
            // placeholder.
            if (IsMeasureType)
            {
                if (TaskType == JobTaskType.Measure)
                {
                    if (this.currentReadable is BackOfficeAssetMeasure boMeasure)
                    {
                        if (string.IsNullOrEmpty(boMeasure.Id) ||
                            boMeasure.Id == EmptyTask.Id.ToString())
                            ((BaseJobTask)parameter.WorkOrderJobTask).MeasureId = null;
                        else
                            ((BaseJobTask)parameter.WorkOrderJobTask).MeasureId = boMeasure.MeasureId;
                        ((BaseJobTask)parameter.WorkOrderJobTask).ReadingDateTime = readingDateTime;
                        ((BaseJobTask)parameter.WorkOrderJobTask).NotFeasible = readingNotFeasible;
                    }
                }
                ((BaseJobTask)parameter.WorkOrderJobTask).MeasureValue = readingMeasureValue;
            }
            // Meter tasks store the readable's Id as MeterId (null for the placeholder or no
            // selection), together with the date, the not-feasible flag and the value.
            if (IsMeterType)
            {
                if (string.IsNullOrEmpty(currentReadable?.Id) ||
                        currentReadable.Id == EmptyTask.Id.ToString())
                    ((BaseJobTask)parameter.WorkOrderJobTask).MeterId = null;
                else
                    ((BaseJobTask)parameter.WorkOrderJobTask).MeterId = currentReadable.Id;

                ((BaseJobTask)parameter.WorkOrderJobTask).ReadingDateTime = readingDateTime;
                ((BaseJobTask)parameter.WorkOrderJobTask).NotFeasible = readingNotFeasible;
                ((BaseJobTask)parameter.WorkOrderJobTask).MeterValue = readingMeterValue;
            }
        }
        #endregion public methods

        #region protected methods
        /// <summary>
        /// Rebuilds all reading state from the parameter. Plain tasks get their responses from the
        /// service and have every reading field cleared. Reading tasks get a placeholder-only
        /// response list and load according to type. The duration is loaded from the task when
        /// shown and cleared otherwise. No notifications are raised here.
        /// </summary>
        protected async Task UpdateTaskAsync()
        {
            readingChoiceEnabled = false;
            if (IsNoReadingType)
            {
                taskResponses = await taskResponseService.GetResponseForTaskType(TaskType);
                measureValueString = string.Empty;
                readingMeasureValue = null;
                readingMeterValueString = string.Empty;
                readingMeterValue = null;
                boAsset = null;
                currentReadable = null;
            }
            else
            {
                taskResponses = new List<TaskResponse>() { EmptyTask };
                switch (TaskType)
                {
                    case JobTaskType.Measure:
                        await ManageMeasure();
                        break;
                    case JobTaskType.Meter:
                        await ManageMeter();
                        break;
                    // Counter has no readable picker, so only the stored measure value is loaded,
                    // formatted in the current culture.
                    case JobTaskType.Counter:
                        // A Counter value loads into the measure fields, which the input is bound to.
                        readingMeasureValue = ((BaseJobTask)parameter.WorkOrderJobTask).MeasureValue;
                        measureValueString = ((BaseJobTask)parameter.WorkOrderJobTask).MeasureValue?.
                            ToString(CultureInfo.CurrentCulture) ?? string.Empty;
                        break;
                    default:
                        break;
                }
            }
            if (!DurationVisible)
            {
                duration = 0;
                durationString = string.Empty;
            }
            else
            {
                duration = ((BaseJobTask)parameter.WorkOrderJobTask).Duration;
                durationString = ((BaseJobTask)parameter.WorkOrderJobTask).Duration.ToString(CultureInfo.CurrentCulture);
            }
        }
        #endregion

        #region private method
        /// <summary>
        /// Placeholder whose Id and MeasureId are both "-1". It carries the body id so it belongs
        /// to the same filtered set as the real measures.
        /// </summary>
        private BackOfficeAssetMeasure CreateEmptyMeasure(string bodyId) =>
            new BackOfficeAssetMeasure { Id = EmptyTask.Id.ToString(), MeasureId = EmptyTask.Id.ToString(), Name = EmptyTask.Label, BodyId = bodyId };

        /// <summary>
        /// Placeholder meter with Id "-1", named with the placeholder label.
        /// </summary>
        private BackOfficeAssetMeter CreateEmptyMeter() =>
            new BackOfficeAssetMeter { Id = EmptyTask.Id.ToString(),  Name = EmptyTask.Label };
        /// <summary>
        /// Loads the asset and keeps only the measures for parameter.BodyId. When the saved task
        /// already names a measure and the user is not a supervisor, the choice is locked to that
        /// measure, or to a placeholder if it is not found. Otherwise exactly one candidate is
        /// selected automatically, and several or none give placeholder-first lists. Example: three
        /// matching measures give four readables, with index 0 as the placeholder. The saved
        /// reading is then copied into the fields.
        /// </summary>
        private async Task ManageMeasure()
        {
            boAsset = await assetsService.GetAssetWithChilds(parameter.AssetId);

            if (boAsset == null)
            {
                // The placeholder asset lets the rest of the method run with an empty measure list
                // instead of stopping.
                boAsset = new BackOfficeAsset { Id = EmptyTask.Id.ToString() };
            }
            boAsset.Measures = boAsset.Measures ?? new List<BackOfficeAssetMeasure>();

            var measuresChooser = boAsset.Measures.Where(c => c.BodyId == parameter.BodyId).
                ToList();

            // Supervisors always reach the choice branch and may change a measure that is already
            // saved.
            await currentUserService.LoadAsync();
            var user = currentUserService.CurrentUser;

            if (!string.IsNullOrEmpty(((BaseJobTask)parameter.WOJobTask).MeasureId) &&
                !user.IsSupervisor)
            {
                ((BaseJobTask)parameter.WorkOrderJobTask).MeasureId = ((BaseJobTask)parameter.WOJobTask).MeasureId;
                currentReadable = measuresChooser.FirstOrDefault(c => c.MeasureId == ((BaseJobTask)parameter.WorkOrderJobTask).MeasureId)
                    ?? CreateEmptyMeasure(parameter.BodyId);
                readingChoiceEnabled = false;
                readables = new List<IBackOfficeAssetReadable>() { currentReadable };
                
            }
            else
            {
                if (measuresChooser.Count == 1)
                {
                    currentReadable = measuresChooser[0];
                    ((BaseJobTask)parameter.WorkOrderJobTask).MeasureId = currentReadable.Id;
                    readingChoiceEnabled = false;
                    readables = new List<IBackOfficeAssetReadable>() { currentReadable };

                }
                else
                {
                    readables = new List<IBackOfficeAssetReadable>() { (IBackOfficeAssetReadable)CreateEmptyMeasure(parameter.BodyId) };
                    readingChoiceEnabled = parameter.IsResponseEnabled;
                    if (measuresChooser.Count == 0)
                    {
                        readingChoiceEnabled = false;
                        // With no measures for this body the picker holds only the placeholder and
                        // is disabled, and the user gets a light notice.
                        messageDialog.SendLightMessage(translationsService.GetLabel(Label.ActionLesEquipementNotChoice));
                    }
                    else
                    {
                        readables.AddRange(measuresChooser);
                    }
                    if (!string.IsNullOrEmpty(((BaseJobTask)parameter.WorkOrderJobTask).MeasureId))
                    {
                        // Preselection searches all the asset's measures, not just those filtered
                        // by body, and matches on MeasureId. A miss leaves currentReadable null,
                        // which the next check turns into the placeholder.
                        currentReadable = boAsset.Measures.FirstOrDefault(c => c.MeasureId == ((BaseJobTask)parameter.WorkOrderJobTask).MeasureId);
                    }
                    if (currentReadable == null)
                    {
                        currentReadable = readables[0];
                    }
                }
            }
            Logger.LogTrace("currentReadable " + currentReadable?.Name);

            
            readingNotFeasible = ((BaseJobTask)parameter.WorkOrderJobTask).NotFeasible;
            readingDateTime = ((BaseJobTask)parameter.WorkOrderJobTask).ReadingDateTime;
            readingMeasureValue = ((BaseJobTask)parameter.WorkOrderJobTask).MeasureValue;
            measureValueString = ((BaseJobTask)parameter.WorkOrderJobTask).MeasureValue?.
                ToString(CultureInfo.CurrentCulture) ?? string.Empty;

            // The lock is based on the saved task (WOJobTask), not the edited one. A reading
            // recorded earlier therefore disables both the picker and the not-feasible toggle.
            if (((BaseJobTask)parameter.WOJobTask).NotFeasible ||
                ((BaseJobTask)parameter.WOJobTask).MeasureValue != null)
            {
                readingChoiceEnabled = false;
                notFeasibleLocked = true;
            }


        }

        /// <summary>
        /// Mirrors ManageMeasure for meters, with two differences: meters are not filtered by body,
        /// and they are matched by Id. A missing asset is replaced by one carrying
        /// parameter.AssetId, and the meter value is loaded as a long.
        /// </summary>
        private async Task ManageMeter()
        {
            boAsset = await assetsService.GetAssetWithChilds(parameter.AssetId);
            if (boAsset == null)
            {
                boAsset = new BackOfficeAsset { Id = parameter.AssetId };
            }
            boAsset.Meters = boAsset.Meters ?? new List<BackOfficeAssetMeter>();
            await currentUserService.LoadAsync();
            var user = currentUserService.CurrentUser;
            if (!string.IsNullOrEmpty(((BaseJobTask)parameter.WOJobTask).MeterId) &&
                       !user.IsSupervisor)
            {
                ((BaseJobTask)parameter.WorkOrderJobTask).MeterId = ((BaseJobTask)parameter.WOJobTask).MeterId;
                currentReadable =
                    boAsset.Meters.FirstOrDefault(c => c.Id == ((BaseJobTask)parameter.WorkOrderJobTask).MeterId)
                    ?? CreateEmptyMeter();
                readingChoiceEnabled = false;
                readables = new List<IBackOfficeAssetReadable>() { currentReadable };
            }
            else
            {
                if (boAsset.Meters.Count == 1)
                {
                    currentReadable = boAsset.Meters[0];
                    ((BaseJobTask)parameter.WorkOrderJobTask).MeterId = currentReadable.Id;
                    readingChoiceEnabled = false;
                    readables = new List<IBackOfficeAssetReadable>() { currentReadable };
                }
                else
                {
                    readables = new List<IBackOfficeAssetReadable>()
                            { (IBackOfficeAssetReadable)CreateEmptyMeter() };
                    readingChoiceEnabled = parameter.IsResponseEnabled;
                    if (boAsset.Meters.Count == 0)
                    {
                        readingChoiceEnabled = false;
                        // No meters on the asset leaves a disabled placeholder-only picker and
                        // shows a notice.
                        messageDialog.SendLightMessage(translationsService.GetLabel(Label.NoMeterAvailable));
                    }
                    else
                    {
                        readables.AddRange(boAsset.Meters);
                    }
                    if (!string.IsNullOrEmpty(((BaseJobTask)parameter.WorkOrderJobTask).MeterId))
                    {
                        currentReadable = boAsset.Meters.
                            FirstOrDefault(c => c.Id == ((BaseJobTask)parameter.WorkOrderJobTask).MeterId);
                    }

                    if (currentReadable == null)
                    {
                        currentReadable = readables[0];
                    }
                }
            }
            Logger.LogTrace("currentReadable " + currentReadable?.Name);
            readingNotFeasible = ((BaseJobTask)parameter.WorkOrderJobTask).NotFeasible;
            readingDateTime = ((BaseJobTask)parameter.WorkOrderJobTask).ReadingDateTime;
            readingMeterValue = ((BaseJobTask)parameter.WorkOrderJobTask).MeterValue;
            readingMeterValueString = ((BaseJobTask)parameter.WorkOrderJobTask).MeterValue?.
                ToString(CultureInfo.CurrentCulture) ?? string.Empty;

            // Same lock rule as for measures: a saved meter value or not-feasible mark on
            // WOJobTask freezes the choice and the toggle.
            if (((BaseJobTask)parameter.WOJobTask).NotFeasible ||
                ((BaseJobTask)parameter.WOJobTask).MeterValue != null)
            {
                readingChoiceEnabled = false;
                notFeasibleLocked = true;
            }
        }

        #region ManageReadingResponse

        /// <summary>
        /// Stamps the current time only when no reading time exists, so a date the user chose is
        /// kept when the value is edited.
        /// </summary>
        private async Task AddDateTimeIfNot()
        {
            if (!readingDateTime.HasValue)
            {
                readingDateTime = cultureAndGlobalizationService.GetDateTimeOffsetNow();
                await RaisePropertyChanged(() => ReadingDate);
                await RaisePropertyChanged(() => ReadingTime);
            }
        }

        /// <summary>
        /// Returns false only when the duration is shown and its text is not a valid non-negative
        /// integer. Hidden duration gives true with null, and empty text gives true with 0.
        /// Example: "45" gives 45, and "-5" or "4.5" give false.
        /// </summary>
        private bool ManageReadingDurationNotNull(out int? val)
        {
            val = null;
            if (backOfficeParametersService.GetWorkOrderJobTaskParameters()?.DisplayDuration ?? false)
            {
                if (!String.IsNullOrEmpty(durationString))
                {
                    uint duration;
                    // uint rejects negative numbers; values above Int32.MaxValue, e.g.
                    // "3000000000", are rejected as well.
                    if (uint.TryParse(durationString, NumberStyles.Integer, CultureInfo.CurrentCulture, out duration) &&
                        duration <= int.MaxValue)
                    {
                        val = Convert.ToInt32(duration);
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    val = Convert.ToInt32(0);
                    return true;
                }
            }
            else
            {
                val = null;
                return true;
            }
        }

        /// <summary>
        /// Returns false only for a Measure or Counter task whose non-empty text fails to parse.
        /// The text first passes through BeforeNumberTryParse. NumberStyles.Float allows
        /// surrounding whitespace, a sign, the culture's decimal separator and an exponent but no
        /// group separators, so "1e3" gives 1000.
        /// </summary>
        private bool ManageReadingMeasureValueDecimalNotNull(out decimal? val)
        {
            val = null;
            if (IsMeasureType)
            {

                if (!String.IsNullOrEmpty(measureValueString))
                {
                    decimal dec;
                    if (decimal.TryParse(cultureAndGlobalizationService.BeforeNumberTryParse(measureValueString),
                        NumberStyles.Float, CultureInfo.CurrentCulture,
                        out dec))
                    {
                        val = dec;
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    val = null;
                    return true;
                }
            }
            else
            {
                val = null;
                return true;
            }
        }

        /// <summary>
        /// Returns false only for a Meter task whose non-empty text fails to parse. Only
        /// surrounding whitespace is allowed: "  42 " gives 42, while "-5", "+5" and "1.5" are
        /// rejected because no sign or decimal point is permitted.
        /// </summary>
        private bool ManageReadingMeterValueIntNotNull(out long? val)
        {
            val = null;
            if (IsMeterType)
            {
                if (!String.IsNullOrEmpty(readingMeterValueString))
                {
                    long res;
                    if (long.TryParse(cultureAndGlobalizationService.BeforeNumberTryParse(readingMeterValueString),
                        NumberStyles.AllowLeadingWhite |
                        NumberStyles.AllowTrailingWhite, CultureInfo.CurrentCulture,
                        out res))
                    {
                        val = res;
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    val = null;
                    return true;
                }
            }
            else
            {
                val = null;
                return true;
            }
        }
        #endregion
        #endregion private method
    }
}
