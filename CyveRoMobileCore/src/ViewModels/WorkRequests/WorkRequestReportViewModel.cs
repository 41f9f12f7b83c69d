/*
 * Presents and edits the report section of a work request: it binds the fields of WReport (cause,
 * remedy, work type, component, observation, report text, spent time, begin date and closure flag)
 * and the request type of WRequest to the view. Each selection list is rebuilt on every read with
 * a default sentinel entry first, and choosing that entry stores an empty id. Whether each field
 * is required, enabled or visible comes from NewControlService for the request's body. Spent time
 * is split into Hours and Minutes, capped at MAX_TIMESPAN and pushed to the spent-time service so
 * the begin date can follow. Most edits end in RaisePropertyChanged calls and ParentNeedUpdate so
 * that the parent view model can re-evaluate its state.
 */
using DMA.Common.Enums;
using DMA.Common.ModelsAbstractClass;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Assets;
using CyveRo.Mobile.Core.ViewModels.Common;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.WorkRequests
{
    /// <summary>
    /// Child view model of a work request. It relies on WReport and WRequest being set before its
    /// bindings are read, because many getters dereference them without a null check.
    /// </summary>
    public sealed class WorkRequestReportViewModel : WorkRequestChildViewModel, IWorkRequestBaseReportViewModel
    {
        /// <summary>
        /// Five services go to the base class. The other seven are kept in fields for lookups,
        /// dialogs, translations and navigation.
        /// </summary>
        public WorkRequestReportViewModel(ICheckAuthService checkAuthService,
            ICurrentEditingDocument currentEditingDocument,
            ILoggerProvider loggerProvider,
            INewControlService newControlService,
            IMvxIoCProvider mvxIoCProvider,
            IWorkRequestSpentTimeService spentTimeService,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            IMessageDialog messageDialog,
            ITranslationsService transService,
            IWReqSyncService wreqSyncService,
            IAssetsService assetsService,
            IMvxNavigationService navigationservice) : base(checkAuthService, currentEditingDocument, loggerProvider, newControlService, mvxIoCProvider)
        {
            _spentTimeService = spentTimeService;
            _cultureAndGlobalizationService = cultureAndGlobalizationService;
            _messageDialog = messageDialog;
            _transService = transService;
            _wreqSyncService = wreqSyncService;
            _assetsService = assetsService;
            _navigationservice = navigationservice;
        }

        /// <summary>
        /// Sentinel meaning no cause chosen. It is the first entry of Causes, getters return it
        /// when no id matches, and CauseRequired compares against its Id to detect an empty choice.
        /// </summary>
        private static readonly Cause _defaultCause = new Cause { Id = string.Empty };

        private static readonly Remedy _defaultRemedy = new Remedy { Id = string.Empty };

        private static readonly WorkType _defaultType = new WorkType { Id = string.Empty };

        /// <summary>
        /// Same sentinel role for WReqType and WorkingRequestTypes.
        /// </summary>
        private static readonly BackOfficeWorkingRequestType _defaultWorkingRequestType = new BackOfficeWorkingRequestType { Id = string.Empty };

        private readonly IAssetsService _assetsService;

        private readonly ICultureAndGlobalizationService _cultureAndGlobalizationService;

        private readonly IMessageDialog _messageDialog;

        private readonly IMvxNavigationService _navigationservice;

        private readonly IWorkRequestSpentTimeService _spentTimeService;

        private readonly ITranslationsService _transService;

        private readonly IWReqSyncService _wreqSyncService;

        /// <summary>
        /// Component picked through the asset search or loaded in InitializeChild. It is separate
        /// from Asset, which holds the request's main asset. When it is non-null, ComponentFullText
        /// shows its code and designation and ComponentSelected is true.
        /// </summary>
        private BackOfficeAsset _asset = null;

        private bool _componentReadOnly = false;

        private MvxCommand _incrementHourCommand;

        private MvxCommand _openCloudureCommand;

        private IMvxAsyncCommand _clearComponentCommand;

        private MvxCommand _clearSpentTimeCommand;

        private MvxCommand _decrementHourCommand;

        private IMvxAsyncCommand _selectComponentCommand;

        private MvxAsyncCommand _setBeginDateCommand;

        private MvxAsyncCommand _setBeginTimeCommand;

        /// <summary>
        /// Upper bound for the spent time, NumericHelper.MaxTimeSpanInteger whole hours with zero
        /// minutes and seconds. The Hours and Minutes setters clamp any recomposed value above it
        /// to exactly this span.
        /// </summary>
        private TimeSpan MAX_TIMESPAN = new TimeSpan(NumericHelper.MaxTimeSpanInteger, 0, 0);

        /// <summary>
        /// Define view data
        /// </summary>
        /// <returns></returns>
        public override async Task InitializeChild()
        {
            // Loads the report's component first, straight into the field without notification,
            // then the request's asset into Asset. Causes_ and Remedies_ filter by asset family
            // through Asset, so the lists change once it is set.
            if (!string.IsNullOrEmpty(WReport?.ComponentId))
            {
                var comp = await _assetsService.GetAssetLight(WReport.ComponentId);
                _asset = comp;
            }

            if (!string.IsNullOrEmpty(WRequest.AssetId))
            {
                var asset = await _assetsService.GetAssetLight(WRequest.AssetId);
                Asset = asset;
            }

            if (Asset != null)
            {
                var refComponent = await _assetsService.GetRefComponentsFromAsset(Asset?.Id, WRequest.RefBody);
            }
        }

        /// <summary>
        /// Falls back to today's UTC date when the report has no begin date or holds
        /// DateTimeOffset.MinValue, which DoClearTimeCommand uses as the cleared state.
        /// </summary>
        public string BeginDateLabel
        {
            get
            {
                var defaultLabel = _cultureAndGlobalizationService.DisplayDate(DateTimeOffset.UtcNow);
                if (WReport != null && WReport.BeginDate != null && !WReport.BeginDate.Equals(DateTimeOffset.MinValue))
                {
                    defaultLabel = _cultureAndGlobalizationService.DisplayDate(WReport.BeginDate);
                }

                return defaultLabel;
            }
        }

        /// <summary>
        /// Section headings are upper-cased, while the field captions such as CauseLabel keep the
        /// casing returned by the translation service.
        /// </summary>
        public string BeginLabel => _transService.GetLabel(Label.BEGIN).ToUpper();

        /// <summary>
        /// Unlike BeginDateLabel, this label stays empty rather than showing the current time when
        /// no begin date is set.
        /// </summary>
        public string BeginTimeLabel
        {
            get
            {
                var label = string.Empty;
                if (WReport != null && WReport.BeginDate != null && !WReport.BeginDate.Equals(DateTimeOffset.MinValue))
                {
                    label = _cultureAndGlobalizationService.DisplayTime(WReport.BeginDate);
                }

                return label;
            }
        }

        public string CauseLabel => _transService.GetLabel(Label.CAUSE);

        public string ClosureLabel => _transService.GetLabel(Label.CLOSING).ToUpper();

        public string ComponentCodeLabel => _transService.GetLabel(Label.REF_COMPONENT);

        public string ObservationLabel => _transService.GetLabel(Label.MENU_OBSERVATIONS).ToUpper();

        public string RemedyLabel => _transService.GetLabel(Label.REMEDY);

        public string ReportLabel => _transService.GetLabel(Label.REPORT).ToUpper();

        public string SpentTimeLabel => _transService.GetLabel(Label.SPENT_TIME).ToUpper();

        public string StateLabel => _transService.GetLabel(Label.STATE).ToUpper();

        public string TypeLabel => _transService.GetLabel(Label.TYPE);

        public override string ViewTitle => _transService.GetLabel(Label.TOOLBAR_REPORT).ToUpper();

        #region "CloseBase"
        /// <summary>
        /// Reads and writes WReport directly, so WReport must not be null when this is bound.
        /// </summary>
        public bool WRequestClosure
        {
            get
            {
                return WReport.WRequestClosure;
            }
            set
            {
                WReport.WRequestClosure = value;
                RaisePropertyChanged(() => WRequestClosure);
            }
        }

        #endregion

        #region "Required"

        /// <summary>
        /// Each xxxRequired is true only when the field is still empty and the control is
        /// configured as required. For example, a chosen cause makes CauseRequired false whatever
        /// the configuration.
        /// </summary>
        public bool CauseRequired => Cause.Id == _defaultCause.Id && NewControlService.IsRequired(ControlIdentifier.VIEW_GMAO_CAUSE);

        public bool ComponentCodeRequired => string.IsNullOrEmpty(ComponentName) && NewControlService.IsRequired(ControlIdentifier.VIEW_GMAO_ASSET);

        public bool ObservationRequired => string.IsNullOrEmpty(WReport.Observation) && NewControlService.IsRequired(ControlIdentifier.VIEW_GMAO_OBSERVATION);

        public bool RemedyRequired => Remedy.Id == _defaultRemedy.Id && NewControlService.IsRequired(ControlIdentifier.VIEW_GMAO_REMEDY);

        public bool ReportRequired => string.IsNullOrEmpty(WReport.Report) && NewControlService.IsRequired(ControlIdentifier.VIEW_GMAO_REPORT);

        /// <summary>
        /// Aggregate used by the parent. WReqTypeRequired is not part of it, and that property
        /// depends only on the control setting, not on whether a type is chosen.
        /// </summary>
        public override bool Required => CauseRequired || RemedyRequired || ComponentCodeRequired || ReportRequired || ObservationRequired || WorkTypeRequired;

        /// <summary>
        /// Not driven by IsRequired. The work type counts as missing whenever its control is
        /// visible and no type other than the sentinel is selected.
        /// </summary>
        public bool WorkTypeRequired => WorkTypeVisible && WOType.Id == _defaultType.Id;

        public bool WReqTypeRequired => NewControlService.IsRequired(ControlIdentifier.VIEW_GMAO_TYPE);
        #endregion

        #region "Enabled"
        /// <summary>
        /// Enabled and visible states are looked up per control identifier for the body of the
        /// current request, so the same view can differ between bodies.
        /// </summary>
        public bool CauseEnabled => NewControlService.GetControlInfoForBody(ControlIdentifier.VIEW_GMAO_CAUSE, WRequest.RefBody).Enabled;

        /// <summary>
        /// Closure can be toggled only while the parent view model reports no missing required
        /// field.
        /// </summary>
        public bool ClosureEnabled => !ParentViewModel.Required;

        public bool ComponentCodeEnabled => NewControlService.GetControlInfoForBody(ControlIdentifier.VIEW_GMAO_ASSET, WRequest.RefBody).Enabled;

        public bool ObservationEnabled => NewControlService.GetControlInfoForBody(ControlIdentifier.VIEW_GMAO_OBSERVATION, WRequest.RefBody).Enabled;

        public bool RemedyEnabled => NewControlService.GetControlInfoForBody(ControlIdentifier.VIEW_GMAO_REMEDY, WRequest.RefBody).Enabled;

        public bool ReportEnabled => NewControlService.GetControlInfoForBody(ControlIdentifier.VIEW_GMAO_REPORT, WRequest.RefBody).Enabled;

        public bool SpentTimeEnabled => NewControlService.GetControlInfoForBody(ControlIdentifier.VIEW_GMAO_SPENT_TIME, WRequest.RefBody).Enabled;

        public bool WorkTypeEnabled => NewControlService.GetControlInfoForBody(ControlIdentifier.VIEW_GMAO_TYPE_OVERRIDE, WRequest.RefBody).Enabled;
        #endregion

        #region "Visible"
        public bool CauseVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.VIEW_GMAO_CAUSE, WRequest.RefBody).Visible;

        /// <summary>
        /// Shown only when reference components exist, the request carries no RefComponent of its
        /// own, the control is visible for the body and the request has an asset.
        /// </summary>
        public bool ComponentCodeVisible => ShowComponentIfNotInImport() && NewControlService.GetControlInfoForBody(ControlIdentifier.VIEW_GMAO_ASSET, WRequest.RefBody).Visible && !string.IsNullOrWhiteSpace(WRequest.AssetId);

        public bool ObservationVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.VIEW_GMAO_OBSERVATION, WRequest.RefBody).Visible;

        public bool RemedyVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.VIEW_GMAO_REMEDY, WRequest.RefBody).Visible;

        public bool ReportVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.VIEW_GMAO_REPORT, WRequest.RefBody).Visible;

        /// <summary>
        /// Hidden whenever the request already carries a RefType, which also makes WorkTypeRequired
        /// false.
        /// </summary>
        public bool WorkTypeVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.VIEW_GMAO_TYPE_OVERRIDE, WRequest.RefBody).Visible && string.IsNullOrWhiteSpace(WRequest.RefType);

        public bool WReqClosureVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.VIEW_GMAO_WORK_CLOSED, WRequest.RefBody).Visible;

        /// <summary>
        /// True when the assets service holds at least one reference component and the request's
        /// RefComponent is empty.
        /// </summary>
        private bool ShowComponentIfNotInImport()
        {
            return _assetsService.RefComponents.Any() && string.IsNullOrEmpty(WRequest.RefComponent);
        }
        #endregion

        #region "Members"

        public Cause Cause
        {
            get
            {
                // A stored id that is not in the family-filtered Causes list resolves to the
                // sentinel. This affects only the display: WReport.CauseId itself is left as it
                // is.
                if (WReport == null || string.IsNullOrEmpty(WReport.CauseId))
                {
                    return _defaultCause;
                }

                return Causes.FirstOrDefault(cause => cause.Id == WReport.CauseId) ?? _defaultCause;
            }
            // Selecting the sentinel or null stores an empty CauseId. CauseRequired is raised as
            // well because it depends on the choice. Nothing happens when WReport is null.
            set
            {
                if (WReport != null)
                {
                    if (value != null)
                    {
                        WReport.CauseId = value.Id == _defaultCause.Id ? string.Empty : value.Id;
                    }
                    else
                    {
                        WReport.CauseId = string.Empty;
                    }

                    RaisePropertyChanged(() => Cause);
                    RaisePropertyChanged(() => CauseRequired);
                }
            }
        }

        /// <summary>
        /// Builds a new list on each read: the sentinel first, then the causes allowed for the
        /// asset's family sorted by Value. If the sync service has no causes, the list holds only
        /// the sentinel.
        /// </summary>
        public List<Cause> Causes
        {
            get
            {
                var c = new List<Cause> { _defaultCause };
                if (_wreqSyncService.Causes != null)
                {
                    c.AddRange(Causes_().OrderBy(cause => cause.Value));
                }

                return c;
            }
        }

        /// <summary>
        /// Shows the selected component's code and designation when one is picked, otherwise the
        /// free text stored in RefComponent. Typing is accepted only while no component is
        /// selected, and it is routed through ComponentName.
        /// </summary>
        public string ComponentFullText
        {
            get
            {
                if (_asset != null)
                {
                    return _cultureAndGlobalizationService.GetFullTextWhenObjectSelected(_asset.Code, _asset.Designation);
                }

                return WReport?.RefComponent ?? string.Empty;
            }
            set
            {
                if (_asset == null)
                {
                    ComponentName = value;
                }
            }
        }

        public string ComponentName
        {
            get
            {
                return WReport.RefComponent;
            }
            // Free text breaks the link to a catalogued component, so ComponentId is cleared
            // before the text is stored and the component bindings are refreshed.
            set
            {
                WReport.ComponentId = string.Empty;
                WReport.RefComponent = value;
                RefreshViewModel();
            }
        }

        /// <summary>
        /// Plain flag with no change notification of its own. RefreshViewModel raises it together
        /// with the other component properties.
        /// </summary>
        public bool ComponentReadOnly
        {
            get
            {
                return _componentReadOnly;
            }
            set
            {
                _componentReadOnly = value;
            }
        }

        public int Hours
        {
            get
            {
                // Whole hours, truncated, including any hours beyond one day. For example, 1 day
                // and 2:30 gives 26.
                return (int)WReport.SpentTimeSpan.TotalHours;
            }
            // Negative values are ignored. The span is rebuilt from the new hours plus the old
            // minutes and seconds, so 2:30:00 with Hours = 3 becomes 3:30:00, then clamped to
            // MAX_TIMESPAN. The spent-time service is told to update the begin date. The begin
            // labels are refreshed only when the date has not been forced by the user.
            set
            {
                if (value >= 0)
                {
                    var oldTimeSpan = WReport.SpentTimeSpan;
                    var recomposedTimespan = new TimeSpan(value, oldTimeSpan.Minutes, oldTimeSpan.Seconds);
                    if (recomposedTimespan.TotalMilliseconds > MAX_TIMESPAN.TotalMilliseconds)
                    {
                        recomposedTimespan = MAX_TIMESPAN;
                    }

                    WReport.SpentTimeSpan = recomposedTimespan;
                    _spentTimeService.UpdateCurrentWorkRequestBeginDate(WReport);
                    if (!WReport.IsForceBeginDate)
                    {
                        RaisePropertyChanged(() => BeginDateLabel);
                        RaisePropertyChanged(() => BeginTimeLabel);
                    }

                    RaisePropertyChanged(() => Hours);
                }
            }
        }

        public int Minutes
        {
            get
            {
                return WReport.SpentTimeSpan.Minutes;
            }
            // No sign check here. The TimeSpan constructor normalises overflow, so 1:00 with
            // Minutes = 75 becomes 2:15 and Minutes = -1 becomes 0:59. That is why Hours is raised
            // as well.
            set
            {
                var oldTimeSpan = WReport.SpentTimeSpan;
                var recomposedTimespan = new TimeSpan((int)oldTimeSpan.TotalHours, value, oldTimeSpan.Seconds);
                if (recomposedTimespan.TotalMilliseconds > MAX_TIMESPAN.TotalMilliseconds)
                {
                    recomposedTimespan = MAX_TIMESPAN;
                }

                WReport.SpentTimeSpan = recomposedTimespan;
                _spentTimeService.UpdateCurrentWorkRequestBeginDate(WReport);
                if (!WReport.IsForceBeginDate)
                {
                    RaisePropertyChanged(() => BeginDateLabel);
                    RaisePropertyChanged(() => BeginTimeLabel);
                }

                RaisePropertyChanged(() => Minutes);
                RaisePropertyChanged(() => Hours);
            }
        }

        public string Observation
        {
            get
            {
                return WReport.Observation;
            }
            // Raises ObservationRequired so the missing-field marker clears as soon as text is
            // entered.
            set
            {
                WReport.Observation = value;
                RaisePropertyChanged(() => Observation);
                RaisePropertyChanged(() => ObservationRequired);
            }
        }

        /// <summary>
        /// Same construction as Causes: the sentinel first, then the remedies matching the asset's
        /// family, sorted by Value.
        /// </summary>
        public List<Remedy> Remedies
        {
            get
            {
                var c = new List<Remedy> { _defaultRemedy };
                if (_wreqSyncService.Remedies != null)
                {
                    c.AddRange(Remedies_().OrderBy(remedy => remedy.Value));
                }

                return c;
            }
        }

        /// <summary>
        /// Mirrors Cause. An unknown or filtered-out RemedyId is shown as the sentinel, and
        /// choosing the sentinel or null stores an empty id.
        /// </summary>
        public Remedy Remedy
        {
            get
            {
                if (WReport == null || string.IsNullOrEmpty(WReport.RemedyId))
                {
                    return _defaultRemedy;
                }

                return Remedies.FirstOrDefault(remedy => remedy.Id == WReport.RemedyId) ?? _defaultRemedy;
            }
            set
            {
                if (WReport != null)
                {
                    if (value != null)
                    {
                        WReport.RemedyId = value.Id == _defaultRemedy.Id ? string.Empty : value.Id;
                    }
                    else
                    {
                        WReport.RemedyId = string.Empty;
                    }

                    RaisePropertyChanged(() => Remedy);
                    RaisePropertyChanged(() => RemedyRequired);
                }
            }
        }

        public string Report
        {
            get
            {
                return WReport.Report;
            }
            // Raises ReportRequired together with Report so the required marker tracks the text.
            set
            {
                WReport.Report = value;
                RaisePropertyChanged(() => Report);
                RaisePropertyChanged(() => ReportRequired);
            }
        }

        /// <summary>
        /// Only authorized work types are offered, sorted by Value. No asset-family filter applies
        /// here.
        /// </summary>
        public List<WorkType> Types
        {
            get
            {
                var c = new List<WorkType> { _defaultType };
                if (_wreqSyncService.Types != null)
                {
                    c.AddRange(_wreqSyncService.Types.Where(type => type.IsAuthorized).OrderBy(type => type.Value));
                }

                return c;
            }
        }

        /// <summary>
        /// Stored on WRequest rather than WReport. The lookup uses WorkingRequestTypes from the
        /// sync service and falls back to the sentinel when the list is null or no id matches.
        /// </summary>
        public BackOfficeWorkingRequestType WReqType
        {
            get
            {
                if (WRequest == null || string.IsNullOrEmpty(WRequest.RefWReqType))
                {
                    return _defaultWorkingRequestType;
                }

                return _wreqSyncService.WorkingRequestTypes?.FirstOrDefault(type => type.Id == WRequest.RefWReqType) ?? _defaultWorkingRequestType;
            }
            // Null, empty-id or sentinel values all store an empty RefWReqType. Required is
            // re-raised and the parent is asked to update, since the choice can change what the
            // parent considers complete.
            set
            {
                if (WRequest != null)
                {
                    if (value != null && !string.IsNullOrEmpty(value.Id) && value.Id != _defaultWorkingRequestType.Id)
                    {
                        WRequest.RefWReqType = value.Id;
                    }
                    else
                    {
                        WRequest.RefWReqType = string.Empty;
                    }

                    RaisePropertyChanged(() => WReqType);
                    RaisePropertyChanged(() => WReqTypeRequired);
                    RaisePropertyChanged(() => Required);

                    ParentNeedUpdate();
                }
            }
        }
        #endregion

        #region "Status"
        public bool ComponentSelected
        {
            get
            {
                return _asset != null;
            }
        }
        #endregion

        #region "Commands"

        /// <summary>
        /// Each command is created on first access and cached in its field, so bindings always
        /// receive the same instance.
        /// </summary>
        public IMvxCommand AddHourCommand
        {
            get
            {
                _incrementHourCommand = _incrementHourCommand ?? new MvxCommand(DoAddHour);
                return _incrementHourCommand;
            }
        }

        public IMvxCommand CheckClosureCommand
        {
            get
            {
                // Toggles the closure flag through the property so its change notification fires.
                _openCloudureCommand = _openCloudureCommand ?? new MvxCommand(() =>
                {
                    WRequestClosure = !WRequestClosure;
                });
                return _openCloudureCommand;
            }
        }

        public IMvxAsyncCommand ClearComponentCommand
        {
            get
            {
                // Task.Run moves DoClearComponent onto a thread-pool thread, so the field resets
                // and the change notifications in ClearComponent execute there.
                _clearComponentCommand = _clearComponentCommand ?? new MvxAsyncCommand(async () => await Task.Run(DoClearComponent));
                return _clearComponentCommand;
            }
        }

        public IMvxCommand ClearTimeCommand
        {
            get
            {
                _clearSpentTimeCommand = _clearSpentTimeCommand ?? new MvxCommand(DoClearTimeCommand);
                return _clearSpentTimeCommand;
            }
        }

        public IMvxCommand RemoveHourCommand
        {
            get
            {
                _decrementHourCommand = _decrementHourCommand ?? new MvxCommand(DoRemoveHour);
                return _decrementHourCommand;
            }
        }

        public IMvxAsyncCommand SelectComponentCommand
        {
            get
            {
                _selectComponentCommand = _selectComponentCommand ?? new MvxAsyncCommand(DoSelectComponent);
                return _selectComponentCommand;
            }
        }

        public IMvxAsyncCommand SetDateCommand
        {
            get
            {
                // The date picker opens on the current begin date in UTC when one is set,
                // otherwise on the current UTC time. The picked value then goes through
                // SetBeginDate.
                _setBeginDateCommand = _setBeginDateCommand ?? new MvxAsyncCommand(async () =>
                {
                    if (WReport != null && WReport.BeginDate != null && !WReport.BeginDate.Equals(DateTimeOffset.MinValue))
                    {
                        var dt = await _messageDialog.AskDateAsync(WReport.BeginDate.UtcDateTime, _transService.GetLabel(Label.DATE), _transService.GetLabel(Label.VALIDATE));
                        SetBeginDate(dt);
                    }
                    else
                    {
                        var dt = await _messageDialog.AskDateAsync(DateTime.UtcNow, _transService.GetLabel(Label.DATE), _transService.GetLabel(Label.VALIDATE));
                        SetBeginDate(dt);
                    }
                });
                return _setBeginDateCommand;
            }
        }

        /// <summary>
        /// Exposed as IMvxCommand but backed by an async command. The explicit interface member
        /// below casts it back to IMvxAsyncCommand.
        /// </summary>
        public IMvxCommand SetTimeCommand
        {
            get
            {
                // Same preset rule as SetDateCommand, using the time picker and SetBeginTime.
                _setBeginTimeCommand = _setBeginTimeCommand ?? new MvxAsyncCommand(async () =>
                {
                    if (WReport != null && WReport.BeginDate != null && !WReport.BeginDate.Equals(DateTimeOffset.MinValue))
                    {
                        var dt = await _messageDialog.AskTimeAsync(WReport.BeginDate.UtcDateTime, _transService.GetLabel(Label.DATE), _transService.GetLabel(Label.VALIDATE));
                        SetBeginTime(dt);
                    }
                    else
                    {
                        var dt = await _messageDialog.AskTimeAsync(DateTime.UtcNow, _transService.GetLabel(Label.DATE), _transService.GetLabel(Label.VALIDATE));
                        SetBeginTime(dt);
                    }
                });
                return _setBeginTimeCommand;
            }
        }
        #endregion

        /// <summary>
        /// Alias so the interface can reach the closure toggle under a generic name.
        /// </summary>
        public IMvxCommand CheckCommand => CheckClosureCommand;

        IMvxAsyncCommand IWorkRequestBaseReportViewModel.SetTimeCommand => (IMvxAsyncCommand)SetTimeCommand;

        /// <summary>
        /// The sentinel first, then every working request type sorted by Code, without any filter.
        /// </summary>
        public List<BackOfficeWorkingRequestType> WorkingRequestTypes
        {
            get
            {
                var c = new List<BackOfficeWorkingRequestType> { _defaultWorkingRequestType };
                if (_wreqSyncService.WorkingRequestTypes != null)
                {
                    c.AddRange(_wreqSyncService.WorkingRequestTypes.OrderBy(type => type.Code));
                }

                return c;
            }
        }

        public WorkType WOType
        {
            get
            {
                if (WReport == null || string.IsNullOrEmpty(WReport.TypeId))
                {
                    return _defaultType;
                }

                // Looks up the full Types list from the sync service, not the authorized subset
                // offered by Types. A stored type that is no longer authorized therefore still
                // resolves here.
                return _wreqSyncService.Types?.FirstOrDefault(type => type.Id == WReport.TypeId) ?? _defaultType;
            }
            set
            {
                if (WReport != null)
                {
                    // Null, empty-id and sentinel values all clear TypeId. Required is re-raised
                    // because WorkTypeRequired feeds it.
                    if (value != null && !string.IsNullOrEmpty(value.Id) && value.Id != _defaultType.Id)
                    {
                        WReport.TypeId = value.Id;
                    }
                    else
                    {
                        WReport.TypeId = string.Empty;
                    }

                    RaisePropertyChanged(() => WOType);
                    RaisePropertyChanged(() => WorkTypeRequired);
                    RaisePropertyChanged(() => Required);

                    ParentNeedUpdate();
                }
            }
        }

        /// <summary>
        /// Keeps the causes that pass CauseMatchAssetFamily. Without an asset every cause passes.
        /// </summary>
        private List<Cause> Causes_()
        {
            return _wreqSyncService.Causes.Where(c => CauseMatchAssetFamily(Asset, c.Id)).ToList();
        }

        private List<Remedy> Remedies_()
        {
            return _wreqSyncService.Remedies.Where(c => RemedyMatchAssetFamily(Asset, c.Id)).ToList();
        }

        #region "Methods"
        /// <summary>
        /// Acts only for component results, and other entity types are ignored. It stores the
        /// component and copies its Id and Code into the report, replacing any free text.
        /// </summary>
        public void RefreshCostCenterComponent(BackOfficeAsset component, EntityType entityType)
        {
            if (entityType == EntityType.GMAO_COMPONENT)
            {
                _asset = component;
                WReport.ComponentId = component.Id;
                WReport.RefComponent = component.Code;
                RefreshViewModel();
            }
        }

        /// <summary>
        /// Opens the asset search limited to the request's body and the given parent, and asks it
        /// to verify that the item exists. A null result or a null item leaves the report
        /// unchanged. A TaskCanceledException is only traced.
        /// </summary>
        private async Task CatchSelectedComponent(string searchText, EntityType eType, string refParent)
        {
            try
            {
                var component = await _navigationservice.Navigate<AssetSearchViewModel, AssetSearchViewModelParameters, ItemSearchViewModelSingleResult<BackOfficeAsset>>(new AssetSearchViewModelParameters()
                {
                    SearchText = searchText,
                    BodyIds = new List<string> { WRequest.RefBody },
                    IsVerifyItemExist = true,
                    EntityType = eType,
                    RefParent = refParent
                });

                if (component?.Item != null)
                {
                    RefreshCostCenterComponent(component.Item, eType);
                }
            }
            catch (TaskCanceledException ex)
            {
                Logger.LogTrace(ex.Message);
            };
        }

        private async Task DoSelectComponent()
        {
            // The current component text serves as the initial search, and the request's asset is
            // passed as the parent.
            await CatchSelectedComponent(ComponentName, EntityType.GMAO_COMPONENT, WRequest.AssetId);
        }

        private void DoClearComponent()
        {
            ClearComponent();
        }

        /// <summary>
        /// Clears the forced flag and resets BeginDate to MinValue. BeginDateLabel then falls back
        /// to today and BeginTimeLabel becomes empty.
        /// </summary>
        private void DoClearTimeCommand()
        {
            if (WReport != null)
            {
                WReport.IsForceBeginDate = false;
                WReport.BeginDate = DateTimeOffset.MinValue;
                RaisePropertyChanged(() => BeginDateLabel);
                RaisePropertyChanged(() => BeginTimeLabel);
            }
        }
        #region private
        /// <summary>
        /// Resets both the selected component and the free text, so ComponentFullText ends up
        /// empty.
        /// </summary>
        private void ClearComponent()
        {
            _asset = null;
            WReport.ComponentId = string.Empty;
            WReport.RefComponent = string.Empty;
            RefreshViewModel();
        }

        /// <summary>
        /// With no asset every cause matches. Otherwise the cause must appear in AssetFamilyCauses
        /// linked to the asset's FamilyId.
        /// </summary>
        private bool CauseMatchAssetFamily(BackOfficeAsset asset, string causeId)
        {
            if (asset == null)
            {
                return true;
            }

            return _wreqSyncService.AssetFamilyCauses.Any(c => c.CauseId == causeId && asset.FamilyId == c.AssetFamillyId);
        }

        /// <summary>
        /// Same rule as for causes, using AssetFamilyRemedies.
        /// </summary>
        private bool RemedyMatchAssetFamily(BackOfficeAsset asset, string remedyId)
        {
            var tempRemedyId = remedyId;
            var assetToCompare = asset;

            if (assetToCompare == null)
            {
                return true;
            }

            return _wreqSyncService.AssetFamilyRemedies.Any(t => t.RemedyId == tempRemedyId && assetToCompare.FamilyId == t.AssetFamillyId);
        }

        /// <summary>
        /// Raises every component-related binding, then marks the parent as wanting a sync and asks
        /// it to update.
        /// </summary>
        private void RefreshViewModel()
        {
            RaisePropertyChanged(() => ComponentCodeEnabled);
            RaisePropertyChanged(() => ComponentCodeRequired);
            RaisePropertyChanged(() => ComponentCodeVisible);
            RaisePropertyChanged(() => ComponentFullText);
            RaisePropertyChanged(() => ComponentName);
            RaisePropertyChanged(() => ComponentReadOnly);
            RaisePropertyChanged(() => ComponentSelected);

            ParentViewModel.UpdateSyncWanted();

            ParentNeedUpdate();
        }

        /// <summary>
        /// A DateTime.MinValue result is ignored. Otherwise the picked value is converted to the
        /// local offset and stored as a forced begin date. Once forced, the Hours and Minutes
        /// setters no longer refresh the begin labels.
        /// </summary>
        private void SetBeginDate(System.DateTime dt)
        {
            if (WReport != null && !dt.Equals(DateTime.MinValue))
            {
                var convertedBeginDate = _cultureAndGlobalizationService.FromUtcAndLocalTimezone(dt);

                WReport.IsForceBeginDate = true;
                WReport.BeginDate = convertedBeginDate;
                RaisePropertyChanged(() => BeginDateLabel);
                RaisePropertyChanged(() => BeginTimeLabel);
            }
        }

        /// <summary>
        /// Stores the converted value the same way as SetBeginDate but raises only BeginTimeLabel.
        /// </summary>
        private void SetBeginTime(System.DateTime dt)
        {
            if (WReport != null && !dt.Equals(DateTime.MinValue))
            {
                var convertedBeginDate = _cultureAndGlobalizationService.FromUtcAndLocalTimezone(dt);

                WReport.IsForceBeginDate = true;
                WReport.BeginDate = convertedBeginDate;
                RaisePropertyChanged(() => BeginTimeLabel);
            }
        }
        #endregion
        #endregion

        #region "Commands definition"

        /// <summary>
        /// Stops at MaxTimeSpanInteger hours. From one hour below the cap with 30 minutes, the
        /// Hours setter clamps the result to exactly the cap.
        /// </summary>
        private void DoAddHour()
        {
            if (Hours < NumericHelper.MaxTimeSpanInteger)
            {
                Hours += 1;
            }
        }

        /// <summary>
        /// Stops at zero hours, and the minutes are kept. For example, 0:45 stays 0:45.
        /// </summary>
        private void DoRemoveHour()
        {
            if (Hours > 0)
            {
                Hours -= 1;
            }
        }
        #endregion
    }
}
