/*
 * Backs a screen that edits one work-order job task and hands the edited task back when the screen
 * closes. Prepare stores the navigation parameter. Initialize then loads the task's current answer
 * into private fields without raising notifications and refreshes every binding once. Reading task
 * types get a list of the asset's measures or meters; other types get a list of fixed responses
 * from a service. Duration, measure and meter text is parsed on every change, and the Valid
 * command is enabled only while every input that applies parses. ExecuteValid copies the fields
 * back into the task and closes with it.
 */
using DMA.Common.Enums;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderTaskEditViewModel : LifeViewModel<WorkOrderTaskEditViewModelParameter, WorkOrderJobTask>
    {
        #region Constants

        /// <summary>
        /// Id shared by the placeholder response, measure, meter and asset. A readable whose Id is
        /// empty or equal to this value counts as no selection in ReadableResponseEnabled and
        /// ExecuteValid.
        /// </summary>
        private const string FakeId = "0";

        #endregion Constants

        #region Fields

        private readonly IAssetsService assetsService;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly ICurrentUserService currentUserService;
        private readonly ITaskResponseService taskResponseService;
        /// <summary>
        /// Fetched once in the constructor. CommentVisible and DurationVisible read it and treat a
        /// null value as hidden.
        /// </summary>
        private readonly WorkOrderJobTaskParameters workOrderJobTaskParameters;
        /// <summary>
        /// Set during loading when the original task already holds a not-feasible flag or a reading
        /// value. It makes ReadingResponseEnabled and NotFeasibleEnabled false. No shown code sets
        /// it back to false.
        /// </summary>
        private bool alreadyResponded = false;
        private BackOfficeAsset asset = null;
        private IBackOfficeAssetReadable currentReadable;
        /// <summary>
        /// Last duration that parsed successfully. It is written to the task only on Valid, and
        /// only when the duration is displayed.
        /// </summary>
        private int duration = 0;
        private string durationString = string.Empty;
        private MvxCommand clearReadingDateTimeCommand;
        private MvxAsyncCommand editReadingDateCommand;
        private MvxAsyncCommand editReadingTimeCommand;
        private bool notFeasible;
        private MvxCommand notFeasibleCommand;
        private IMvxAsyncCommand validCommand;
        /// <summary>
        /// Each parsed value is paired with the text field below it. The string property setters
        /// keep each pair in step, while loading writes both fields directly.
        /// </summary>
        private decimal? measureValue = default;
        private string measureValueString = string.Empty;
        private long? meterValue = default;
        private string meterValueString = string.Empty;
        /// <summary>
        /// Null means no reading date. The first non-null measure or meter value stamps it with the
        /// current time.
        /// </summary>
        private DateTimeOffset? readingDateTime = default;

        #endregion Fields

        #region Constructors

        public WorkOrderTaskEditViewModel(
            ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            ITaskResponseService taskResponseService,
            IBackOfficeParametersService backOfficeParametersService,
            INewControlService newControlService,
            IAssetsService assetsService,
            ICurrentUserService currentUserService)
            : base(checkAuthService,
                   progressView,
                   messDial,
                   transService,
                   backOfficeConfigService,
                   navigationService,
                   mvxLogProvider,
                   cultureAndGlobalizationService,
                   newControlService)
        {
            this.taskResponseService = taskResponseService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.assetsService = assetsService;
            this.currentUserService = currentUserService;

            // Read once here, so later changes to the back-office parameters do not change
            // CommentVisible or DurationVisible for this screen.
            workOrderJobTaskParameters = this.backOfficeParametersService.GetWorkOrderJobTaskParameters();
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // UpdateTaskAsync writes backing fields directly and raises no change events, so the
            // next line is what pushes the loaded values to the view. Parameter must already have
            // been set by Prepare.
            await UpdateTaskAsync();

            await RaiseAllPropertiesChanged();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Builds a new instance on each access, so code compares placeholders by Id or Value,
        /// never by reference. Its Value of 0 matches an unset ChoiceValue.
        /// </summary>
        private static TaskResponse EmptyTask
        {
            get
            {
                return new TaskResponse
                {
                    Id = FakeId,
                    Label = "--",
                    Order = 0,
                    Value = 0,
                };
            }
        }

        public override TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// Starts with only the placeholder, so TaskValue has an entry to return before loading
        /// finishes.
        /// </summary>
        public IList<TaskResponse> TaskResponses { get; private set; } = new List<TaskResponse> { EmptyTask };

        protected WorkOrderTaskEditViewModelParameter Parameter { get; private set; }

        #endregion Properties
        #region Public Methods

        public override void Prepare(WorkOrderTaskEditViewModelParameter parameter)
        {
            // A null parameter is replaced by a default instance, so reads of Parameter itself do
            // not fail.
            this.Parameter = parameter ?? new WorkOrderTaskEditViewModelParameter();
        }

        public override void ViewDestroy(bool viewFinishing)
        {
            // When the view is really finishing and the close result is still pending, the result
            // is ended as canceled. Anything awaiting that task then completes with a cancellation
            // instead of staying pending.
            if (viewFinishing && (CloseCompletionSource != null) && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }

        #endregion Public Methods

        #region Commands

        public IMvxCommand ClearReadingDateTimeCommand
        {
            get
            {
                // Each command is created on first access and cached. RaiseCanExecuteChanged calls
                // therefore reach the same instance the view bound to. All reading commands share
                // the ReadingResponseEnabled guard.
                clearReadingDateTimeCommand = clearReadingDateTimeCommand ?? new MvxCommand(ExecuteClearReadingDateTime, () => ReadingResponseEnabled);
                return clearReadingDateTimeCommand;
            }
        }

        public IMvxAsyncCommand EditReadingDateCommand
        {
            get
            {
                editReadingDateCommand = editReadingDateCommand ?? new MvxAsyncCommand(ExecuteEditReadingDate, () => ReadingResponseEnabled);
                return editReadingDateCommand;
            }
        }

        public IMvxAsyncCommand EditReadingTimeCommand
        {
            get
            {
                editReadingTimeCommand = editReadingTimeCommand ?? new MvxAsyncCommand(ExecuteEditReadingTime, () => ReadingResponseEnabled);
                return editReadingTimeCommand;
            }
        }

        public IMvxCommand NotFeasibleCommand
        {
            get
            {
                // Only flips the flag; the NotFeasible setter does the clearing and notifications.
                notFeasibleCommand = notFeasibleCommand ?? new MvxCommand(() => NotFeasible = !NotFeasible, () => NotFeasibleEnabled);
                return notFeasibleCommand;
            }
        }

        public IMvxAsyncCommand ValidCommand
        {
            get
            {
                validCommand = validCommand ?? new MvxAsyncCommand(ExecuteValid, CanExecuteValid);
                return validCommand;
            }
        }

        /// <summary>
        /// The parsed values are discarded here because the property setters store them. Each
        /// parser returns true when its input does not apply to the task type or is empty. Example:
        /// for a meter task, MeterValueString "12a" makes TryParseMeter fail, which disables Valid.
        /// An empty meter text keeps Valid enabled and saves a null MeterValue.
        /// </summary>
        private bool CanExecuteValid()
        {
            if (this.ResponseEnabled)
            {
                return TryParseDuration(out int? _dur) && TryParseMeasure(out decimal? _mes) && TryParseMeter(out long? _met);
            }

            return false;
        }

        #endregion Commands

        #region Properties

        public string Comment
        {
            get => Parameter.WorkOrderJobTask.Comment;
            set
            {
                // Unlike the numeric inputs, the comment is written straight into
                // Parameter.WorkOrderJobTask on every change instead of on Valid.
                Parameter.WorkOrderJobTask.Comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }

        public string CommentLabel => TranslationsService.GetLabel(Label.Comment);

        public bool CommentVisible => workOrderJobTaskParameters?.DisplayComment ?? false;

        public List<IBackOfficeAssetReadable> AssetReadables { get; private set; }

        public IBackOfficeAssetReadable CurrentReadable
        {
            get => currentReadable;
            set
            {
                // The resets below run even when the same readable is selected again, because the
                // result of SetProperty is not checked. Only MxMeasure and MxMeter values are
                // cleared; a CountMeasure value is kept.
                SetProperty(ref currentReadable, value);

                if (this.TaskType == JobTaskType.MxMeasure)
                {
                    this.measureValue = default;
                    this.measureValueString = string.Empty;
                    RaisePropertyChanged(() => MeasureValueString);
                }
                else if (this.TaskType == JobTaskType.MxMeter)
                {
                    this.meterValue = default;
                    this.meterValueString = string.Empty;
                    RaisePropertyChanged(() => MeterValueString);
                }

                // The date and the not-feasible flag are written to fields directly, bypassing the
                // NotFeasible setter, and notifications are then raised by hand. Dependent flags
                // and commands are refreshed because ReadableResponseEnabled depends on
                // currentReadable's Id. Example: selecting the "--" placeholder disables date
                // editing, date clearing and NotFeasible.
                this.readingDateTime = null;
                this.notFeasible = false;
                RaisePropertyChanged(() => ReadingResponseEnabled);
                RaisePropertyChanged(() => ReadingDate);
                RaisePropertyChanged(() => ReadingTime);
                RaisePropertyChanged(() => NotFeasible);
                RaisePropertyChanged(() => NotFeasibleEnabled);
                NotFeasibleCommand.RaiseCanExecuteChanged();
                EditReadingDateCommand.RaiseCanExecuteChanged();
                EditReadingTimeCommand.RaiseCanExecuteChanged();
                ClearReadingDateTimeCommand.RaiseCanExecuteChanged();
                ValidCommand.RaiseCanExecuteChanged();
            }
        }

        public bool DurationVisible => workOrderJobTaskParameters?.DisplayDuration ?? false;

        public string DurationLabel => TranslationsService.GetLabel(Label.Duration);

        public string Description => Parameter.WorkOrderJobTask.Description ?? string.Empty;

        public string DescriptionLabel => TranslationsService.GetLabel(Label.Description);

        public string DurationString
        {
            get => durationString;
            set
            {
                SetProperty(ref durationString, value);

                // Only a successful, non-null parse updates duration. Invalid text keeps the
                // previous number but disables Valid. Example: "45" gives 45. "" gives 0 when the
                // duration is displayed. "4.5" fails and leaves the old value.
                if (this.TryParseDuration(out int? durationValue) && (durationValue.HasValue))
                {
                    this.duration = durationValue.Value;
                }

                ValidCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsMeasureType
        {
            // CountMeasure counts as a measure type, so it has a value to enter. It has no asset
            // measure, not-feasible flag or saved reading date; those apply only to MxMeasure and
            // MxMeter.
            get { return this.TaskType == JobTaskType.MxMeasure || this.TaskType == JobTaskType.CountMeasure; }
        }

        public bool IsMeterType
        {
            get { return this.TaskType == JobTaskType.MxMeter; }
        }

        public bool IsNoReadingType
        {
            get { return !IsReadingType; }
        }

        public bool IsReadingType
        {
            get { return IsMeasureType || IsMeterType; }
        }

        public string MeasureValueString
        {
            get => measureValueString;
            set
            {
                SetProperty(ref measureValueString, value);

                // A successful parse is stored even when it yields null, so clearing the text
                // clears the value. A failed parse keeps the previous value. A new non-null value
                // stamps the reading date only if none is set.
                if (TryParseMeasure(out decimal? measure))
                {
                    this.measureValue = measure;

                    if (measureValue.HasValue)
                    {
                        InitializeReadingDate();
                    }
                }

                ValidCommand.RaiseCanExecuteChanged();
            }
        }

        public string MeterValueString
        {
            get => meterValueString;
            set
            {
                SetProperty(ref meterValueString, value);

                // Same flow as MeasureValueString. The meter text accepts only digits with
                // surrounding spaces.
                if (TryParseMeter(out long? meter))
                {
                    this.meterValue = meter;

                    if (meterValue.HasValue)
                    {
                        InitializeReadingDate();
                    }
                }

                ValidCommand.RaiseCanExecuteChanged();
            }
        }

        public string Name => Parameter.WorkOrderJobTask.DisplayablePosition + " - " + Parameter.WorkOrderJobTask.Title;

        public string NameLabel => TranslationsService.GetLabel(Label.Job) + " - " + TranslationsService.GetLabel(Label.Task);

        public bool NotFeasible
        {
            get => notFeasible;
            set
            {
                SetProperty(ref notFeasible, value);

                // For asset reading types, the date and value are cleared both when the flag turns
                // on and when it turns off. For other types only the flag is stored.
                if (this.TaskType == JobTaskType.MxMeasure || this.TaskType == JobTaskType.MxMeter)
                {
                    this.readingDateTime = default;

                    if (this.TaskType == JobTaskType.MxMeasure)
                    {
                        this.measureValue = default;
                        this.measureValueString = string.Empty;
                        RaisePropertyChanged(() => MeasureValueString);
                    }
                    else if (this.TaskType == JobTaskType.MxMeter)
                    {
                        this.meterValue = default;
                        // The text becomes null here rather than empty. TryParseMeter treats both
                        // the same way through string.IsNullOrEmpty.
                        this.meterValueString = null;
                        RaisePropertyChanged(() => MeterValueString);
                    }

                    RaisePropertyChanged(() => ReadingResponseEnabled);
                    RaisePropertyChanged(() => ReadingDate);
                    RaisePropertyChanged(() => ReadingTime);
                    EditReadingDateCommand.RaiseCanExecuteChanged();
                    EditReadingTimeCommand.RaiseCanExecuteChanged();
                    ClearReadingDateTimeCommand.RaiseCanExecuteChanged();
                    ValidCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string NotFeasibleLabel => TranslationsService.GetLabel(Label.NotPossible);

        /// <summary>
        /// Does not depend on notFeasible, so the toggle stays enabled and the flag can be switched
        /// back off.
        /// </summary>
        public bool NotFeasibleEnabled => ReadableResponseEnabled && !alreadyResponded;

        public bool NotFeasibleVisible => this.TaskType == JobTaskType.MxMeasure || this.TaskType == JobTaskType.MxMeter;

        public bool ReadableResponseEnabled
        {
            get
            {
                if (this.TaskType == JobTaskType.MxMeasure || this.TaskType == JobTaskType.MxMeter)
                {
                    // Reading tasks also need a real readable. Example: with the "--" placeholder,
                    // whose Id is "0", this is false even when Parameter.IsResponseEnabled is
                    // true, so every reading input is disabled.
                    return (!string.IsNullOrEmpty(currentReadable?.Id) && currentReadable.Id != FakeId) && Parameter.IsResponseEnabled;
                }
                else
                {
                    return Parameter.IsResponseEnabled;
                }
            }
        }

        /// <summary>
        /// Set only during loading. It is true only in the multi-choice branch, when responses are
        /// enabled, the asset has readables and the task has no earlier answer.
        /// </summary>
        public bool ReadingChoiceEnabed { get; private set; }

        public bool ReadingChoiceVisible => this.Parameter.WorkOrderJobTask.TaskType == JobTaskType.MxMeasure || this.Parameter.WorkOrderJobTask.TaskType == JobTaskType.MxMeter;

        public string ReadingDate => this.readingDateTime.HasValue ? cultureAndGlobalizationService.DisplayDate(this.readingDateTime.Value) : string.Empty;

        public bool ReadingResponseEnabled => ReadableResponseEnabled && !alreadyResponded && !notFeasible;

        public string ReadingTime => this.readingDateTime.HasValue ? cultureAndGlobalizationService.DisplayTime(this.readingDateTime.Value) : string.Empty;

        public bool ResponseEnabled => Parameter.IsResponseEnabled;

        /// <summary>
        /// Falls back to enum value 0 when the parameter or its task is missing.
        /// </summary>
        public JobTaskType TaskType => Parameter?.WorkOrderJobTask?.TaskType ?? 0;

        public TaskResponse TaskValue
        {
            get
            {
                // Matches by Value, with a null ChoiceValue read as 0. Example: ChoiceValue null
                // and responses valued 1 and 2 give a new "--" placeholder.
                return TaskResponses.FirstOrDefault(tr => tr.Value == Parameter.WorkOrderJobTask.ChoiceValue.GetValueOrDefault()) ?? EmptyTask;
            }

            set
            {
                // A null response or an Id not in the list stores 0. The placeholder's Value is
                // also 0, so choosing "--" has the same effect.
                if ((value is null) || !TaskResponses.Any(tr => tr.Id == value.Id))
                {
                    this.Parameter.WorkOrderJobTask.ChoiceValue = 0;
                }
                else
                {
                    this.Parameter.WorkOrderJobTask.ChoiceValue = value.Value;
                }

                RaisePropertyChanged(() => TaskValue);
            }
        }

        public string TitleView => TranslationsService.GetLabel(Label.TaskEdition);

        public string ValidateLabel => TranslationsService.GetLabel(Label.Valid);

        public string ValueLabel => TranslationsService.GetLabel(Label.Value);

        #endregion Properties

        #region Methods

        /// <summary>
        /// Always returns true with null when the duration is hidden, so a hidden duration never
        /// blocks Valid. Empty text yields 0. Otherwise the text must be a non-negative integer in
        /// the current culture; for example, "-3" fails because uint rejects negative values.
        /// </summary>
        private bool TryParseDuration(out int? durationParam)
        {
            durationParam = default;

            if (backOfficeParametersService.GetWorkOrderJobTaskParameters()?.DisplayDuration ?? false)
            {
                if (!string.IsNullOrEmpty(durationString))
                {
                    if (uint.TryParse(durationString, NumberStyles.Integer, CultureInfo.CurrentCulture, out uint duration) && duration <= int.MaxValue)
                    {
                        // uint.TryParse accepts values up to uint.MaxValue, so values above
                        // int.MaxValue are rejected before Convert.ToInt32. For example,
                        // "3000000000" parses as a uint but does not fit in an int.
                        durationParam = Convert.ToInt32(duration);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    durationParam = 0;
                }

                return true;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The out parameter has the same name as the field and hides it, so this method never
        /// changes the field. NumberStyles.Float allows a sign, a decimal point, an exponent and
        /// surrounding spaces, but not group separators. Example in a culture using "." as decimal
        /// separator: "1.5e2" gives 150, while "1,500" fails.
        /// </summary>
        private bool TryParseMeasure(out decimal? measureValue)
        {
            measureValue = default;

            if (IsMeasureType)
            {
                if (!string.IsNullOrEmpty(measureValueString))
                {
                    string mValueMod = cultureAndGlobalizationService.BeforeNumberTryParse(measureValueString);

                    if (decimal.TryParse(mValueMod, NumberStyles.Float, CultureInfo.CurrentCulture, out decimal measure))
                    {
                        measureValue = measure;
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The out parameter hides the field of the same name. The styles allow only surrounding
        /// spaces, with no sign, decimal point or group separator. Example: " 1200 " gives 1200,
        /// while "-5" and "12.0" fail.
        /// </summary>
        private bool TryParseMeter(out long? meterValue)
        {
            meterValue = default;

            if (IsMeterType)
            {
                if (!string.IsNullOrEmpty(meterValueString))
                {
                    string mValueMod = cultureAndGlobalizationService.BeforeNumberTryParse(meterValueString);

                    if (long.TryParse(mValueMod, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.CurrentCulture, out long meter))
                    {
                        meterValue = meter;
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }
            else
            {
                return true;
            }
        }

        private void ExecuteClearReadingDateTime()
        {
            // Clears only the date and leaves the reading value, so Valid saves a null
            // ReadingDateTime unless a new date is picked.
            this.readingDateTime = default;
            RaisePropertyChanged(() => ReadingDate);
            RaisePropertyChanged(() => ReadingTime);
        }

        private async Task ExecuteEditReadingDate()
        {
            // The picker starts at the stored reading time as UTC, or at GetDateTimeNow when none
            // is set.
            DateTime utcDate = this.readingDateTime.HasValue ? this.readingDateTime.Value.UtcDateTime : cultureAndGlobalizationService.GetDateTimeNow();

            DateTime newDate = await MessageDialog.AskDateAsync(
                utcDate,
                TranslationsService.GetLabel(Label.Cancel),
                TranslationsService.GetLabel(Label.Validate));

            // A result equal to DateTime.MinValue leaves the reading date unchanged.
            if (newDate != DateTime.MinValue)
            {
                DateTimeOffset newDto = new DateTimeOffset(newDate.ToLocalTime());

                // A future time is rejected with a message, and the previous date stays as it was.
                if (newDto <= cultureAndGlobalizationService.GetDateTimeOffsetNow())
                {
                    this.readingDateTime = newDto;
                    await RaisePropertyChanged(() => ReadingDate);
                    await RaisePropertyChanged(() => ReadingTime);
                }
                else
                {
                    MessageDialog.SendMessage(
                        TranslationsService.GetLabel(Label.DateCannotBeInFutur));
                }
            }
        }

        /// <summary>
        /// Same flow as ExecuteEditReadingDate, using the time picker instead of the date picker.
        /// </summary>
        private async Task ExecuteEditReadingTime()
        {
            DateTime utcDate = this.readingDateTime.HasValue ? this.readingDateTime.Value.UtcDateTime : cultureAndGlobalizationService.GetDateTimeNow();

            DateTime newDate = await MessageDialog.AskTimeAsync(
                utcDate,
                TranslationsService.GetLabel(Label.Cancel),
                TranslationsService.GetLabel(Label.Validate));

            if (newDate != DateTime.MinValue)
            {
                DateTimeOffset newDto = new DateTimeOffset(newDate.ToLocalTime());

                if (newDto <= cultureAndGlobalizationService.GetDateTimeOffsetNow())
                {
                    this.readingDateTime = newDto;
                    await RaisePropertyChanged(() => ReadingDate);
                    await RaisePropertyChanged(() => ReadingTime);
                }
                else
                {
                    MessageDialog.SendMessage(
                       TranslationsService.GetLabel(Label.DateCannotBeInFutur));
                }
            }
        }

        private async Task ExecuteValid()
        {
            // When the duration is hidden, the task keeps its own Duration.
            if (DurationVisible)
            {
                Parameter.WorkOrderJobTask.Duration = duration;
            }

            if (IsMeasureType)
            {
                // The MeasureId, date and flag are written only for MxMeasure with a measure
                // selected. CountMeasure writes only MeasureValue. The "--" placeholder is saved
                // as a null MeasureId.
                if (this.TaskType == JobTaskType.MxMeasure && currentReadable is BackOfficeAssetMeasure measure)
                {
                    if (string.IsNullOrEmpty(measure.Id) || measure.Id == FakeId)
                    {
                        Parameter.WorkOrderJobTask.MeasureId = null;
                    }
                    else
                    {
                        Parameter.WorkOrderJobTask.MeasureId = measure.MeasureId;
                    }

                    Parameter.WorkOrderJobTask.ReadingDateTime = this.readingDateTime;
                    Parameter.WorkOrderJobTask.NotFeasible = this.notFeasible;
                }

                Parameter.WorkOrderJobTask.MeasureValue = measureValue;
            }

            if (this.IsMeterType)
            {
                // The "--" placeholder or a missing readable is saved as a null MeterId.
                if (string.IsNullOrEmpty(currentReadable?.Id) || currentReadable.Id == FakeId)
                {
                    Parameter.WorkOrderJobTask.MeterId = null;
                }
                else
                {
                    Parameter.WorkOrderJobTask.MeterId = currentReadable.Id;
                }

                Parameter.WorkOrderJobTask.ReadingDateTime = this.readingDateTime;
                Parameter.WorkOrderJobTask.NotFeasible = this.notFeasible;
                Parameter.WorkOrderJobTask.MeterValue = this.meterValue;
            }

            // Closes with the same task object that was edited, which becomes the navigation
            // result.
            await NavigationService.Close(this, Parameter.WorkOrderJobTask);
        }

        /// <summary>
        /// The placeholder carries the parameter's BodyId, so it looks like the body-filtered
        /// measures it is listed with.
        /// </summary>
        private BackOfficeAssetMeasure CreateFakeMeasure(string bodyId) => new BackOfficeAssetMeasure
        {
            Id = FakeId,
            MeasureId = FakeId,
            Name = "--",
            BodyId = bodyId,
        };

        private BackOfficeAssetMeter CreateFakeMeter() => new BackOfficeAssetMeter
        {
            Id = FakeId,
            Name = "--",
        };

        private void InitializeReadingDate()
        {
            // Stamps the date only when none is set, so a date the user picked survives later
            // value edits.
            if (!this.readingDateTime.HasValue)
            {
                this.readingDateTime = cultureAndGlobalizationService.GetDateTimeOffsetNow();
                RaisePropertyChanged(() => ReadingDate);
                RaisePropertyChanged(() => ReadingTime);
            }
        }

        private async Task UpdateTaskAsync()
        {
            ReadingChoiceEnabed = false;

            // Non-reading types load fixed responses from the service and drop any reading state.
            // Reading types get a list holding only the placeholder.
            if (this.IsNoReadingType)
            {
                TaskResponses = await taskResponseService.GetResponseForTaskType(this.TaskType);
                this.measureValueString = string.Empty;
                this.measureValue = null;
                this.meterValueString = string.Empty;
                this.meterValue = null;
                asset = null;
                currentReadable = null;
            }
            else
            {
                TaskResponses = new List<TaskResponse> { EmptyTask };

                switch (this.TaskType)
                {
                    case JobTaskType.MxMeasure:
                        await UpdateTaskForMxMeasureAsync();
                        break;

                    case JobTaskType.MxMeter:
                        await UpdateTaskForMxMeterAsync();
                        break;

                    case JobTaskType.CountMeasure:
                        // CountMeasure copies the stored value without any asset lookup.
                        // currentReadable stays null, which ReadableResponseEnabled does not check
                        // for this type.
                        measureValue = Parameter.WorkOrderJobTask.MeasureValue;
                        measureValueString = Parameter.WorkOrderJobTask.MeasureValue?.ToString(CultureInfo.CurrentCulture) ?? string.Empty;
                        break;
                }
            }

            if (DurationVisible)
            {
                this.duration = Parameter.WorkOrderJobTask.Duration;
                // Formatted in the current culture so that TryParseDuration, which also uses the
                // current culture, reads it back unchanged.
                this.durationString = Parameter.WorkOrderJobTask.Duration.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                this.duration = 0;
                this.durationString = string.Empty;
            }
        }

        private async Task UpdateTaskForMxMeasureAsync()
        {
            // A missing asset becomes a placeholder asset with no measures, which leads to the
            // no-measures branch below.
            asset = await assetsService.GetAssetWithChilds(this.Parameter.AssetId) ?? new BackOfficeAsset { Id = FakeId };
            asset.Measures = asset.Measures ?? new List<BackOfficeAssetMeasure>();
            // Only measures whose BodyId equals the parameter's BodyId are offered.
            List<BackOfficeAssetMeasure> measures = asset.Measures.Where((x) => x.BodyId == this.Parameter.BodyId).ToList();

            await this.currentUserService.LoadAsync();
            User user = this.currentUserService.CurrentUser;

            // For a non-supervisor, a preset MeasureId on WOJobTask locks the choice to that
            // measure. If no filtered measure matches it, a placeholder is used, which then
            // disables the reading inputs.
            if (!string.IsNullOrEmpty(Parameter.WOJobTask.MeasureId) && !user.IsSupervisor)
            {
                this.Parameter.WorkOrderJobTask.MeasureId = Parameter.WOJobTask.MeasureId;
                this.currentReadable = measures.FirstOrDefault((x) => x.MeasureId == this.Parameter.WorkOrderJobTask.MeasureId);

                if (this.currentReadable == null)
                {
                    this.currentReadable = CreateFakeMeasure(this.Parameter.BodyId);
                }

                ReadingChoiceEnabed = false;
                AssetReadables = new List<IBackOfficeAssetReadable> { this.currentReadable };
            }
            else if (measures.Count == 1)
            {
                // A single measure is chosen automatically and the choice stays locked.
                this.currentReadable = measures[0];
                this.Parameter.WorkOrderJobTask.MeasureId = currentReadable.Id;
                ReadingChoiceEnabed = false;
                AssetReadables = new List<IBackOfficeAssetReadable> { this.currentReadable };
            }
            else
            {
                // Otherwise the list starts with the placeholder. The choice is enabled only when
                // responses are enabled and at least one measure exists.
                ReadingChoiceEnabed = Parameter.IsResponseEnabled;
                AssetReadables = new List<IBackOfficeAssetReadable> { CreateFakeMeasure(this.Parameter.BodyId) };

                if (measures.Count == 0)
                {
                    ReadingChoiceEnabed = false;
                    // With no measures, the user gets a light message. The list then holds only
                    // the placeholder, so currentReadable falls back to it and the reading inputs
                    // are disabled.
                    MessageDialog.SendLightMessage(TranslationsService.GetLabel(Label.NoMeasureForAsset));
                }
                else
                {
                    AssetReadables.AddRange(measures);
                }

                // Preselects the measure matching the task's MeasureId. With no match, index 0,
                // the placeholder, is used.
                if (!string.IsNullOrEmpty(Parameter.WorkOrderJobTask.MeasureId))
                {
                    currentReadable = asset.Measures.FirstOrDefault((x) => x.MeasureId == Parameter.WorkOrderJobTask.MeasureId);
                }

                if (currentReadable == null)
                {
                    currentReadable = AssetReadables[0];
                }
            }

            this.MvxLog.Trace("Asset measure: " + currentReadable?.Name);

            // The stored answer is loaded into fields directly, not through setters, so loading
            // triggers no resets and no date stamping.
            notFeasible = Parameter.WorkOrderJobTask.NotFeasible;
            readingDateTime = Parameter.WorkOrderJobTask.ReadingDateTime;

            measureValue = Parameter.WorkOrderJobTask.MeasureValue;
            this.measureValueString = Parameter.WorkOrderJobTask.MeasureValue?.ToString(CultureInfo.CurrentCulture) ?? string.Empty;

            // Any earlier answer on WOJobTask makes the reading read-only. Example: a MeasureValue
            // of 3.2 there sets alreadyResponded, so ReadingResponseEnabled and NotFeasibleEnabled
            // become false while the value is still shown.
            if (Parameter.WOJobTask.NotFeasible || Parameter.WOJobTask.MeasureValue.HasValue)
            {
                ReadingChoiceEnabed = false;
                this.alreadyResponded = true;
            }
        }

        private async Task UpdateTaskForMxMeterAsync()
        {
            // Unlike measures, meters are matched by Id, with no body filter, and a missing asset
            // becomes a placeholder carrying the parameter's AssetId.
            asset = await assetsService.GetAssetWithChilds(this.Parameter.AssetId) ?? new BackOfficeAsset { Id = Parameter.AssetId };
            asset.Meters = asset.Meters ?? new List<BackOfficeAssetMeter>();

            await this.currentUserService.LoadAsync();
            User user = this.currentUserService.CurrentUser;

            // For a non-supervisor, a preset MeterId on WOJobTask locks the choice to that meter,
            // with a placeholder when no meter matches.
            if (!string.IsNullOrEmpty(Parameter.WOJobTask.MeterId) && !user.IsSupervisor)
            {
                this.Parameter.WorkOrderJobTask.MeterId = Parameter.WOJobTask.MeterId;
                this.currentReadable = asset.Meters.FirstOrDefault((x) => x.Id == Parameter.WorkOrderJobTask.MeterId);

                if (this.currentReadable == null)
                {
                    this.currentReadable = CreateFakeMeter();
                }

                ReadingChoiceEnabed = false;
                AssetReadables = new List<IBackOfficeAssetReadable> { this.currentReadable };
            }
            else if (asset.Meters.Count == 1)
            {
                // A single meter is chosen automatically and the choice stays locked.
                this.currentReadable = asset.Meters[0];
                this.Parameter.WorkOrderJobTask.MeterId = currentReadable.Id;
                ReadingChoiceEnabed = false;
                AssetReadables = new List<IBackOfficeAssetReadable> { this.currentReadable };
            }
            else
            {
                // Otherwise the placeholder comes first and the choice is enabled only when
                // responses are enabled and meters exist.
                ReadingChoiceEnabed = Parameter.IsResponseEnabled;
                AssetReadables = new List<IBackOfficeAssetReadable> { CreateFakeMeter() };

                if (asset.Meters.Count == 0)
                {
                    ReadingChoiceEnabed = false;
                    MessageDialog.SendLightMessage(TranslationsService.GetLabel(Label.NoMeterForAsset));
                }
                else
                {
                    AssetReadables.AddRange(asset.Meters);
                }

                if (!string.IsNullOrEmpty(Parameter.WorkOrderJobTask.MeterId))
                {
                    // Preselects the meter matching the task's MeterId. With no match, the
                    // placeholder at index 0 is used.
                    currentReadable = asset.Meters.FirstOrDefault((x) => x.Id == Parameter.WorkOrderJobTask.MeterId);
                }

                if (currentReadable == null)
                {
                    currentReadable = AssetReadables[0];
                }
            }

            this.MvxLog.Trace("Asset meter: " + currentReadable?.Name);

            // Loaded into fields directly, so the CurrentReadable and NotFeasible setters do not
            // clear anything during loading.
            notFeasible = Parameter.WorkOrderJobTask.NotFeasible;
            readingDateTime = Parameter.WorkOrderJobTask.ReadingDateTime;

            meterValue = Parameter.WorkOrderJobTask.MeterValue;
            this.meterValueString = Parameter.WorkOrderJobTask.MeterValue?.ToString(CultureInfo.CurrentCulture) ?? string.Empty;

            // An earlier not-feasible flag or meter value on WOJobTask locks the choice and the
            // reading inputs.
            if (Parameter.WOJobTask.NotFeasible || Parameter.WOJobTask.MeterValue.HasValue)
            {
                ReadingChoiceEnabed = false;
                this.alreadyResponded = true;
            }
        }

        #endregion Methods
    }
}
