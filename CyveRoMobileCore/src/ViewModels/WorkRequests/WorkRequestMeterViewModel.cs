/*
 * Shows one meter row of a work request by pairing the meter's last recorded reading with the
 * report's new reading. Read values come from the meter model, while the new value, date and
 * edited flag read and write the report meter directly. Each edit command only calls a callback
 * given by the owner, passing this row, so the owner decides how editing happens. The visibility
 * flags are plain fields with no change notification.
 */
using System;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Threading.Tasks;
using DMA.Common.Enums;
using MvvmCross.Commands;

namespace CyveRo.Mobile.Core.ViewModels.WorkRequests
{
    public class WorkRequestMeterViewModel
    {
        /// <summary>
        /// The async callbacks return a Task that the async commands await. The Action callbacks
        /// run synchronously.
        /// </summary>
        private readonly Func<WorkRequestMeterViewModel, Task> _editDateFunc;
        private readonly Action<WorkRequestMeterViewModel> _editDateTimeFunc;
        private readonly Func<WorkRequestMeterViewModel, Task> _editTimeFunc;
        private readonly Action<WorkRequestMeterViewModel> _editValueFunc;
        private readonly ITranslationsService _transService;
        private readonly Models.WorkRequestMeter _wReqMeter;
        private readonly WorkRequestReportMeter _wReqRepMeter;
        private bool _enabled;
        private bool _isEven;
        private bool _lastDateVisible;
        private bool _lastValueVisible;
        private bool _newDateVisible;
        private bool _newValueVisible;
        private MvxAsyncCommand _editDateCommand;
        private MvxCommand _editDateTimeCommand;
        private MvxAsyncCommand _editTimeCommand;
        private MvxCommand _editValueCommand;
        private readonly ICultureAndGlobalizationService _cultureAndGlobalizationService;

        public WorkRequestMeterViewModel(Models.WorkRequestMeter wReqMeter, WorkRequestReportMeter wReqRepMeter,
            bool isEven, Action<WorkRequestMeterViewModel> editValueFunc,
            Action<WorkRequestMeterViewModel> editDateTimeFunc, Func<WorkRequestMeterViewModel, Task> editDateFunc,
            Func<WorkRequestMeterViewModel, Task> editTimeFunc, ITranslationsService transService,
            ICultureAndGlobalizationService cultureAndGlobalizationService, bool enabled)
        {
            _wReqMeter = wReqMeter;
            _wReqRepMeter = wReqRepMeter;
            _isEven = isEven;
            _editDateTimeFunc = editDateTimeFunc;
            _editDateFunc = editDateFunc;
            _editTimeFunc = editTimeFunc;
            _editValueFunc = editValueFunc;
            _transService = transService;
            _cultureAndGlobalizationService = cultureAndGlobalizationService;
            _enabled = enabled;
        }

        public bool Enabled => _enabled;

        /// <summary>
        /// This is true only for an ascending meter that is not differential; an ascending
        /// differential meter gives false.
        /// </summary>
        public bool IsAscending => _wReqRepMeter.IsAscending && !_wReqRepMeter.IsDifferential;
        public bool IsEdited { get => _wReqRepMeter.IsEdited; set => _wReqRepMeter.IsEdited = value; }
        public bool IsEven => _isEven;
        public string Label => _wReqRepMeter.Label;
        public DateTimeOffset LastDate => _wReqMeter.LastUpdate;
        /// <summary>
        /// An unset (default) timestamp gives an empty string; otherwise the value is turned to
        /// local time before it is formatted.
        /// </summary>
        public string LastDateTimeString => _wReqMeter.LastUpdate == default ? 
            string.Empty : 
            _cultureAndGlobalizationService.DisplayDateAndTime(_wReqMeter.LastUpdate.ToLocalTime());
        public bool LastDateVisible { get => _lastDateVisible; set => _lastDateVisible = value; }
        public decimal LastValue => _wReqMeter.Value;
        public bool LastValueVisible { get => _lastValueVisible; set => _lastValueVisible = value; }
        /// <summary>
        /// This writes through to the report meter, so the three new-date strings below all come
        /// from this one value.
        /// </summary>
        public DateTimeOffset NewDate { get => _wReqRepMeter.LastUpdate; set => _wReqRepMeter.LastUpdate = value; }
        /// <summary>
        /// This one uses the service's ToLocalDateTime, while the time and date-time strings use
        /// DateTimeOffset.ToLocalTime.
        /// </summary>
        public string NewDateString =>
            _wReqRepMeter.LastUpdate == default
                ? string.Empty
                : _cultureAndGlobalizationService.DisplayDate(
                    _cultureAndGlobalizationService.ToLocalDateTime(_wReqRepMeter.LastUpdate));

        public string NewDateTimeString => _wReqRepMeter.LastUpdate == default ? 
            string.Empty : 
            _cultureAndGlobalizationService.DisplayDateAndTime(_wReqRepMeter.LastUpdate.ToLocalTime());
        public bool NewDateVisible { get => _newDateVisible; set => _newDateVisible = value; }
        public string NewTimeString => 
            _wReqRepMeter.LastUpdate == default ? 
                string.Empty : 
                _cultureAndGlobalizationService.DisplayTime(_wReqRepMeter.LastUpdate.ToLocalTime());

        /// <summary>
        /// The first assignment sets IsEdited and stamps NewDate with the current time. Later ones
        /// change only the value, so setting 10 and then 12 keeps the date of the first edit. If
        /// IsEdited was already true when the row was built, no date is stamped.
        /// </summary>
        public decimal NewValue
        {
            get => _wReqRepMeter.Value;
            set
            {
                _wReqRepMeter.Value = value;
                if (!IsEdited)
                {
                    IsEdited = true;
                    NewDate = _cultureAndGlobalizationService.GetDateTimeOffsetNow();
                }
            }
        }

        public bool NewValueVisible { get => _newValueVisible; set => _newValueVisible = value; }
        /// <summary>
        /// This is passed through as-is and stays null when the report meter has no threshold.
        /// </summary>
        public long? Threshold => _wReqRepMeter.Threshold;
        public string LastValueLabel => _transService.GetLabel(DMA.Common.Enums.Label.WorkRequests_WorkRequest_LastValue_Label);
        public string NewValueLabel => _transService.GetLabel(DMA.Common.Enums.Label.WorkRequests_WorkRequest_Value_Label);

        public IMvxAsyncCommand EditDateCommand
        {
            get
            {
                // The command is created once and reused. It returns the callback's task, so the
                // command finishes only when the owner's date editing does.
                _editDateCommand = _editDateCommand ?? new MvxAsyncCommand(() =>
                {
                    return _editDateFunc(this);
                });
                return _editDateCommand;
            }
        }

        public IMvxCommand EditDateTimeCommand
        {
            get
            {
                // This is a synchronous command: it calls the owner's action and returns at once.
                _editDateTimeCommand = _editDateTimeCommand ?? new MvxCommand((() =>
                {
                    _editDateTimeFunc(this);
                }));
                return _editDateTimeCommand;
            }
        }

        public IMvxAsyncCommand EditTimeCommand
        {
            get
            {
                _editTimeCommand = _editTimeCommand ?? new MvxAsyncCommand((() =>
                    {
                        return _editTimeFunc(this);
                    }));
                return _editTimeCommand;
            }
        }

        public IMvxCommand EditValueCommand
        {
            get
            {
                // As with the date-time command, the owner's action gets this row and is expected
                // to set NewValue, which stamps the edit date.
                _editValueCommand = _editValueCommand ?? new MvxCommand((() =>
                {
                    _editValueFunc(this);
                }));
                return _editValueCommand;
            }
        }
    }
}
