/*
 * Builds the meter rows of a work request screen and runs the dialogs that edit each row's new
 * reading and reading date. The Meters getter pairs each back-office meter with the report meter
 * that has the same asset, meter and component, and keeps rows only for meters of the current
 * component. Edit callbacks passed into each row store the chosen row in _meterShowing, open a
 * dialog, and the dialog's answer handler writes to that row. The handler then raises a change on
 * Meters, which rebuilds the list, and clears _meterShowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using Microsoft.Extensions.Logging;
using MvvmCross.IoC;

namespace CyveRo.Mobile.Core.ViewModels.WorkRequests
{
    public class WorkRequestMetersViewModel : WorkRequestChildViewModel
    {
        private readonly IAssetsService _assetsService;
        private readonly ICultureAndGlobalizationService _cultureAndGlobalizationService;
        private readonly IMessageDialog _messDial;
        private readonly ITranslationsService _transService;

        /// <summary>
        /// Row being edited while a dialog is open; it is set before each dialog and read by the
        /// answer handler, so only one edit can be pending at a time.
        /// </summary>
        private WorkRequestMeterViewModel _meterShowing;

        public WorkRequestMetersViewModel(ICheckAuthService checkAuthService,
            ICurrentEditingDocument currentEditingDocument, ILoggerProvider loggerProvider,
            INewControlService newControlService, IMvxIoCProvider mvxIoCProvider, IMessageDialog messDial,
            ITranslationsService transService, ICultureAndGlobalizationService cultureAndGlobalizationService,
            IAssetsService assetsService) :
            base(checkAuthService, currentEditingDocument, loggerProvider, newControlService, mvxIoCProvider)
        {
            _messDial = messDial;
            _transService = transService;
            _cultureAndGlobalizationService = cultureAndGlobalizationService;
            _assetsService = assetsService;
        }

        public List<WorkRequestMeterViewModel> Meters
        {
            get
            {
                // Visibility of the four date and value columns comes from the control settings of
                // the request's body and is copied onto every row.
                var showLastDate =
                    NewControlService.GetControlInfoForBody(ControlIdentifier.LastDateOfMeter, WRequest.RefBody)
                        .Visible;
                var showLastValue =
                    NewControlService.GetControlInfoForBody(ControlIdentifier.LastValueOfMeter, WRequest.RefBody)
                        .Visible;
                var showNewDate =
                    NewControlService.GetControlInfoForBody(ControlIdentifier.NewDateOfMeter, WRequest.RefBody)
                        .Visible;
                var showNewValue =
                    NewControlService.GetControlInfoForBody(ControlIdentifier.NewValueOfMeter, WRequest.RefBody)
                        .Visible;
                var viewMeter = new List<WorkRequestMeterViewModel>();
                // The list is rebuilt on every read, so each RaisePropertyChanged on Meters
                // produces new rows from the current model.
                if (BOWRequest != null && WReport != null && GetMetersByBackOffice() != null &&
                    WReport.Meters != null)
                {
                    // Flips after each added row, so the first row gets true, the second false,
                    // and so on; rows that are skipped do not flip it.
                    var ascending = true;
                    foreach (var m in BOWRequest.Meters)
                    {
                        // A back-office meter without a report meter that has the same asset,
                        // meter and component gets no row.
                        var toShow = WReport.Meters.FirstOrDefault(c =>
                            c.RefAsset == m.RefAsset && c.RefMeter == m.RefMeter && c.RefComponent == m.RefComponent);
                        if (GetMetersByBackOffice().Any(c => c.Id == m.Id))
                        {
                            if (toShow != null)
                            {
                                viewMeter.Add(new WorkRequestMeterViewModel(m, toShow, ascending, ExecuteEditValue,
                                    EditDateTime, EditMeter, MeterEditDate, _transService, _cultureAndGlobalizationService,
                                    NewControlService.GetControlInfoForBody(ControlIdentifier.Notes, WRequest.RefBody)
                                        .Enabled)
                                {
                                    NewDateVisible = showNewDate,
                                    NewValueVisible = showNewValue,
                                    LastDateVisible = showLastDate,
                                    LastValueVisible = showLastValue
                                });
                                ascending = !ascending;
                            }
                        }
                        else if (toShow != null)
                        {
                            toShow.Value = m.Value;
                            toShow.TotalValue = m.TotalValue;
                            toShow.LastUpdate = m.LastUpdate;
                            toShow.IsEdited = false;
                        }
                    }
                }

                return viewMeter;
            }
        }

        /// <summary>
        /// Meters never block the request from being completed as a required section.
        /// </summary>
        public override bool Required => false;

        public override string ViewTitle => _transService.GetLabel(Label.MetersLabel).ToUpper();

        /// <summary>
        /// Meters of the back-office request that belong to the current component
        /// </summary>
        private List<WorkRequestMeter> GetMetersByBackOffice()
        {
            // Returns null only when there is no back-office request, which the Meters getter
            // checks for.
            if (BOWRequest == null) return null;
            // Example: if the back-office component is "A", meters of "A" and meters with no
            // component are kept. If it is empty and the report's is "B", meters of "B" and meters
            // with no component are kept. If both are empty, every meter is kept.
            return BOWRequest.Meters.Where(c =>
                (c.RefComponent == BOWRequest.RefComponent && !string.IsNullOrEmpty(BOWRequest.RefComponent)) ||
                (c.RefComponent == WReport.RefComponent && string.IsNullOrEmpty(BOWRequest.RefComponent)) ||
                string.IsNullOrEmpty(c.RefComponent) ||
                (string.IsNullOrEmpty(BOWRequest.RefComponent) && string.IsNullOrEmpty(WReport.RefComponent)))
                .ToList();
        }

        protected void ExecuteEditValue(WorkRequestMeterViewModel toEdit)
        {
            _meterShowing = toEdit;
            // OnValueEdited receives the number, and it works on the row stored just above.
            _messDial.AskDecimal(_transService.GetLabel(Label.DateAndTime), _transService.GetLabel(Label.Meters),
                _transService.GetLabel(Label.Yes), OnValueEdited, null);
        }

        protected void OnValueEdited(decimal value)
        {
            // Math.Sign is -1 only for negative numbers, so zero is accepted.
            if (Math.Sign(value) > -1)
            {
                // On an ascending row, a value below the last reading needs confirmation. For
                // example, with a last value of 120, entering 100 opens a Yes/No dialog and
                // SetMeter runs only on Yes, while 130 is set directly.
                if (_meterShowing != null)
                    if (_meterShowing.IsAscending && value < _meterShowing.LastValue)
                        _messDial.Ask(_transService.GetLabel(Label.Yes), _transService.GetLabel(Label.Meters),
                            _transService.GetLabel(Label.No), _assetsService.LabelConfirmMeterValueSmaller(value),
                            () => SetMeter(value), null);
                    else
                        SetMeter(value);
            }
            else
            {
                _messDial.SendLightMessage(_transService.GetLabel(Label.NumberCannotBeNegative));
            }
        }

        /// <summary>
        /// Opens a date picker for rows marked as edited; any other row only clears the pending
        /// row.
        /// </summary>
        private async Task EditMeter(WorkRequestMeterViewModel c)
        {
            if (c != null && c.IsEdited)
            {
                _meterShowing = c;
                var date = await _messDial.AskDateAsync(_meterShowing.NewDate.UtcDateTime,
                    _transService.GetLabel(Label.DateAndTime), _transService.GetLabel(Label.Yes));
                // The awaited date goes through the same limit check as the other date dialogs.
                OnDateEdited(date);
            }
            else
            {
                _meterShowing = null;
            }
        }

        /// <summary>
        /// Same gate as EditMeter, but opens a combined date and time picker and answers through a
        /// callback instead of awaiting.
        /// </summary>
        private void EditDateTime(WorkRequestMeterViewModel c)
        {
            if (c != null && c.IsEdited)
            {
                _meterShowing = c;
                _messDial.AskDateTime(_meterShowing.NewDate.UtcDateTime,
                    _transService.GetLabel(Label.DateAndTime), _transService.GetLabel(Label.Yes), OnDateEdited);
            }
            else
            {
                _meterShowing = null;
            }
        }

        /// <summary>
        /// Opens a time picker that starts at the row's current new date, then checks the result
        /// like a date.
        /// </summary>
        private async Task MeterEditDate(WorkRequestMeterViewModel c)
        {
            if (c != null && c.IsEdited)
            {
                _meterShowing = c;
                var time = await _messDial.AskTimeAsync(_meterShowing.NewDate.UtcDateTime,
                    _transService.GetLabel(Label.DateAndTime), _transService.GetLabel(Label.Yes));
                OnDateEdited(time);
            }
            else
            {
                _meterShowing = null;
            }
        }

        private void OnDateEdited(DateTime date)
        {
            // A DateTime.MinValue result is ignored and leaves _meterShowing set.
            if (_meterShowing != null && !date.Equals(DateTime.MinValue))
            {
                var newDate = date.ToLocalTime();
                var maxTime = _cultureAndGlobalizationService.GetDateTimeNow();
                maxTime = maxTime.ToLocalTime();
                // Dates are compared in local time against now plus one minute, and the comparison
                // is strict. For example, with now at 10:00, 10:00:30 is accepted and 10:01:00 is
                // rejected with a message.
                var maxDiferencia = maxTime.AddMinutes(1);
                if (newDate.CompareTo(maxDiferencia) < 0)
                {
                    // The stored value is built from the dialog's date as returned, not from the
                    // local copy used in the comparison.
                    var dateOW = _cultureAndGlobalizationService.FromUtcAndLocalTimezone(date);
                    _meterShowing.NewDate = dateOW;
                    RaisePropertyChanged(() => Meters);
                }
                else
                {
                    _messDial.SendMessage(_transService.GetLabel(Label.DateTimeMeterLimited));
                }

                // Cleared both when the date is accepted and when it is rejected, so the next edit
                // starts fresh.
                _meterShowing = null;
            }
        }

        private void SetMeter(decimal value)
        {
            if (_meterShowing != null)
            {
                // Zero and negative values never reach here, because OnValueEdited filters them
                // first.
                _meterShowing.NewValue = value;
                RaisePropertyChanged(() => Meters);
                _meterShowing = null;
            }
        }
    }
}
