/*
 * Builds the meter screen of a work order. For each work-order meter that has a report meter with
 * the same asset and meter, Meters creates a fresh row pairing the previous reading (WOMeter) with
 * the reading being entered (WRMeter), plus alternating striping and control-visibility flags. Row
 * commands call back into the screen, which stores the row in currentEdit, opens a dialog and, in
 * the dialog's result handler, validates the input. It then writes the value or date, raises
 * Meters, requests sync and clears currentEdit. Because currentEdit is a single shared field, the
 * code handles one edit at a time, and a result that arrives with currentEdit null is ignored.
 * Value checks depend on the meter's direction and on back-office meter parameters, and dates more
 * than one minute in the future are rejected.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    /// <summary>
    /// The getters read woMeter (last recorded reading) and wrMeter (new reading), and the setters
    /// write to wrMeter. Edits therefore persist in the report meter rather than in this row
    /// object, which Meters recreates on each read.
    /// </summary>
    public class WOMeterVM
    {
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly Func<WOMeterVM, Task> editDateFunc;
        private readonly Action<WOMeterVM> editDateTimeFunc;
        private readonly Func<WOMeterVM, Task> editTimeFunc;
        private readonly Action<WOMeterVM> editValueFunc;
        private readonly ITranslationsService transService;
        private readonly WOMeter woMeter;
        private readonly WRMeter wrMeter;

        private IMvxAsyncCommand editDateCommand;
        private IMvxCommand editDateTimeCommand;
        private IMvxAsyncCommand editTimeCommand;
        private IMvxCommand editValueCommand;

        public WOMeterVM(WOMeter woMeter,
                         WRMeter wrMeter,
                         bool isEven,
                         Action<WOMeterVM> editValueFunc,
                         Action<WOMeterVM> editDateTimeFunc,
                         Func<WOMeterVM, Task> editDateFunc,
                         Func<WOMeterVM, Task> editTimeFunc,
                         ITranslationsService transService,
                         ICultureAndGlobalizationService cultureAndGlobalizationService,
                         bool enabled)
        {
            this.woMeter = woMeter;
            this.wrMeter = wrMeter;
            IsEven = isEven;

            this.editDateTimeFunc = editDateTimeFunc;
            this.editDateFunc = editDateFunc;
            this.editTimeFunc = editTimeFunc;
            this.editValueFunc = editValueFunc;

            this.transService = transService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;

            Enabled = enabled;
        }

        public bool Enabled { get; private set; }
        public bool IsAscending => wrMeter.IsAscending;
        /// <summary>
        /// The edited flag is stored on the report meter, so it survives the rows being rebuilt.
        /// </summary>
        public bool IsEdited { get => wrMeter.IsEdited; set => wrMeter.IsEdited = value; }
        public bool IsEven { get; private set; }
        public string Label => wrMeter.Label;
        public DateTimeOffset LastDate => woMeter.LastUpdate;
        /// <summary>
        /// A default DateTimeOffset means no date is recorded and displays as an empty string; the
        /// New*String properties follow the same rule.
        /// </summary>
        public string LastDateTimeString
            => woMeter.LastUpdate != default(DateTimeOffset)
                ? cultureAndGlobalizationService.DisplayDateAndTime(woMeter.LastUpdate.ToLocalTime())
                : string.Empty;

        public bool LastDateVisible { get; set; }
        public decimal LastValue => woMeter.Value;
        public bool LastValueVisible { get; set; }
        public DateTimeOffset NewDate { get => wrMeter.LastUpdate; set => wrMeter.LastUpdate = value; }
        /// <summary>
        /// The date-only text converts through the culture service's ToLocalDateTime, whereas the
        /// date-time and time strings use ToLocalTime.
        /// </summary>
        public string NewDateString
            => wrMeter.LastUpdate != default(DateTimeOffset)
                ? cultureAndGlobalizationService.DisplayDate(cultureAndGlobalizationService.ToLocalDateTime(wrMeter.LastUpdate))
                : string.Empty;

        public string NewDateTimeString
            => wrMeter.LastUpdate != default(DateTimeOffset)
                ? cultureAndGlobalizationService.DisplayDateAndTime(wrMeter.LastUpdate.ToLocalTime())
                : string.Empty;

        public bool NewDateVisible { get; set; }
        public string NewTimeString
            => wrMeter.LastUpdate != default(DateTimeOffset)
                ? cultureAndGlobalizationService.DisplayTime(wrMeter.LastUpdate.ToLocalTime())
                : string.Empty;

        /// <summary>
        /// The first edit marks the meter as edited and stamps the new date with the current time.
        /// Later edits keep the existing date, which can then be changed through the date commands
        /// because those require IsEdited.
        /// </summary>
        public decimal NewValue
        {
            get => wrMeter.Value;
            set
            {
                wrMeter.Value = value;
                if (!IsEdited)
                {
                    IsEdited = true;
                    NewDate = cultureAndGlobalizationService.GetDateTimeOffsetNow();
                }
            }
        }

        public bool NewValueVisible { get; set; }
        public long? Threshold => wrMeter.Threshold;
        public string LastValueLabel => transService.GetLabel(DMA.Common.Enums.Label.LastValuePlaceholder);
        public string NewValueLabel => transService.GetLabel(DMA.Common.Enums.Label.NewValuePlaceholder);

        /// <summary>
        /// Each command is created on first access, cached in its field and passes this row to the
        /// screen's callback.
        /// </summary>
        public IMvxAsyncCommand EditDateCommand
            => editDateCommand = editDateCommand ?? new MvxAsyncCommand(() => editDateFunc.Invoke(this));

        public IMvxCommand EditDateTimeCommand
            => editDateTimeCommand = editDateTimeCommand ?? new MvxCommand(() => editDateTimeFunc.Invoke(this));

        public IMvxAsyncCommand EditTimeCommand
            => editTimeCommand = editTimeCommand ?? new MvxAsyncCommand(() => editTimeFunc.Invoke(this));

        public IMvxCommand EditValueCommand
            => editValueCommand = editValueCommand ?? new MvxCommand(() => editValueFunc.Invoke(this));
    }


    public class WorkOrderMetersViewModel : WorkOrderChildViewModel
    {
        private readonly IBackOfficeParametersService boParametersService;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IMessageDialog messDial;
        private readonly ITranslationsService transService;
        /// <summary>
        /// Row whose dialog is open; it is set before asking and cleared once a value or date is
        /// applied, so the dialog callbacks know which meter to update.
        /// </summary>
        private WOMeterVM currentEdit = null;

        public WorkOrderMetersViewModel(ICheckAuthService checkAuthService,
                                        ICurrentEditingDocument currentEditingDocument,
                                        IMessageDialog messDial,
                                        ITranslationsService transService,
                                        ICultureAndGlobalizationService cultureAndGlobalizationService,
                                        IMvxLogProvider mvxLogProvider,
                                        IBackOfficeParametersService boParametersService,
                                        INewControlService newControlService) : base(checkAuthService,
                                                                                     currentEditingDocument,
                                                                                     mvxLogProvider,
                                                                                     newControlService)
        {
            this.messDial = messDial;
            this.transService = transService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.boParametersService = boParametersService;
        }

        /// <summary>
        /// New row objects are built on every read, and the visibility flags are read once per call
        /// from the control info for the work order body. Work-order meters without a matching
        /// report meter are left out and don't flip isEven, so striping alternates over the rows
        /// actually shown.
        /// </summary>
        public List<WOMeterVM> Meters
        {
            get
            {
                bool showLastDate = NewControlService.GetControlInfoForBody(DMA.Common.Enums.ControlIdentifier.MEWO_LastDate, WOrder.RefBody).Visible;
                bool showLastValue = NewControlService.GetControlInfoForBody(DMA.Common.Enums.ControlIdentifier.MEWO_LastValue, WOrder.RefBody).Visible;
                bool showNewDate = NewControlService.GetControlInfoForBody(DMA.Common.Enums.ControlIdentifier.MEWO_NewDate, WOrder.RefBody).Visible;
                bool showNewValue = NewControlService.GetControlInfoForBody(DMA.Common.Enums.ControlIdentifier.MEWO_NewValue, WOrder.RefBody).Visible;

                List<WOMeterVM> metVM = new List<WOMeterVM>();
                // If either list is missing, an empty list is returned.
                if (WOrder?.Meters != null && WReport?.Meters != null)
                {
                    bool isEven = true;
                    foreach (WOMeter woMet in WOrder.Meters)
                    {
                        WRMeter wrm = WReport.Meters.FirstOrDefault(x => x.RefAsset == woMet.RefAsset && x.RefMeter == woMet.RefMeter);
                        if (wrm != null)
                        {
                            metVM.Add(new WOMeterVM(woMet,
                                wrm,
                                isEven,
                                ExecuteEditValue,
                                ExecuteEditDateTime,
                                ExecuteEditDate,
                                ExecuteEditTime,
                                transService,
                                cultureAndGlobalizationService,
                                ViewIsEnabled)
                            {
                                NewDateVisible = showNewDate,
                                NewValueVisible = showNewValue,
                                LastDateVisible = showLastDate,
                                LastValueVisible = showLastValue
                            });
                            isEven = !isEven;
                        }
                    }
                }
                return metVM;
            }
        }

        public override string ViewTitle => transService.GetLabel(DMA.Common.Enums.Label.Meters).ToUpper();

        /// <summary>
        /// Stores the row and opens a decimal prompt; the entered value reaches OnValueEdited,
        /// which checks it against currentEdit.
        /// </summary>
        protected void ExecuteEditValue(WOMeterVM toEdit)
        {
            currentEdit = toEdit;
            messDial.AskDecimal(transService.GetLabel(DMA.Common.Enums.Label.Date),
                transService.GetLabel(DMA.Common.Enums.Label.Value),
                transService.GetLabel(DMA.Common.Enums.Label.InsertValue),
                OnValueEdited, null);
        }

        /// <summary>
        /// Negative values are rejected with a light message, while zero passes because
        /// Math.Sign(0) is 0. For ascending meters with DenyMeterValueSmaller, a value below the
        /// last reading is refused only when the meter has no Threshold: with a last reading of
        /// 100, an entry of 90 is refused, but it is accepted if a threshold exists. Non-ascending
        /// meters ask for confirmation of a greater value when ConfirmMeterValueGreater is set.
        /// </summary>
        protected void OnValueEdited(decimal value)
        {
            if (Math.Sign(value) > -1)
            {
                if (currentEdit != null)
                {
                    if (currentEdit.IsAscending)
                    {
                        // When the deny parameter is on, the confirm-smaller parameter is not
                        // consulted.
                        if (boParametersService.GetWorkOrderMeterParameters().DenyMeterValueSmaller)
                        {
                            if (!currentEdit.Threshold.HasValue && value < currentEdit.LastValue)
                            {
                                messDial.Ask(transService.GetLabel(DMA.Common.Enums.Label.InsertValue),
                                        string.Empty,
                                        transService.GetLabel(DMA.Common.Enums.Label.OldValue),
                                        transService.GetLabel(DMA.Common.Enums.Label.Ok),
                                        null,
                                        null);
                            }
                            else
                                SetValue(value);
                        }
                        else
                        {
                            if (boParametersService.GetWorkOrderMeterParameters().ConfirmMeterValueSmaller)
                            {
                                if (value < currentEdit.LastValue)
                                {
                                    // The value is applied only through the positive button's
                                    // action; the other choice leaves the reading unchanged.
                                    messDial.Ask(transService.GetLabel(DMA.Common.Enums.Label.InsertValue),
                                        transService.GetLabel(DMA.Common.Enums.Label.Value),
                                        transService.GetLabel(DMA.Common.Enums.Label.ConfirmCancel),
                                        transService.GetLabel(DMA.Common.Enums.Label.Yes),
                                        () => SetValue(value),
                                        null);
                                }
                                else
                                    SetValue(value);
                            }
                            else
                                SetValue(value);
                        }
                    }
                    else
                    {
                        if (boParametersService.GetWorkOrderMeterParameters().ConfirmMeterValueGreater)
                        {
                            if (value > currentEdit.LastValue)
                            {
                                messDial.Ask(transService.GetLabel(DMA.Common.Enums.Label.InsertValue),
                                        transService.GetLabel(DMA.Common.Enums.Label.Value),
                                        transService.GetLabel(DMA.Common.Enums.Label.ConfirmCancel),
                                        transService.GetLabel(DMA.Common.Enums.Label.Confirm),
                                        () => SetValue(value),
                                        null);
                            }
                            else
                                SetValue(value);
                        }
                        else
                            SetValue(value);
                    }
                }
            }
            else
                messDial.SendLightMessage(transService.GetLabel(DMA.Common.Enums.Label.ValuePositive));
        }

        /// <summary>
        /// Date edits are allowed only after a value was entered (IsEdited), otherwise currentEdit
        /// is cleared. The dialog is seeded with the stored new date in UTC, and its result goes to
        /// OnDateEdited.
        /// </summary>
        private async Task ExecuteEditDate(WOMeterVM toEdit)
        {
            if (toEdit != null && toEdit.IsEdited)
            {
                currentEdit = toEdit;
                OnDateEdited(await messDial.AskDateAsync(currentEdit.NewDate.UtcDateTime, transService.GetLabel(DMA.Common.Enums.Label.Date), transService.GetLabel(DMA.Common.Enums.Label.InsertValue)));
            }
            else
                currentEdit = null;
        }

        /// <summary>
        /// Same gate as ExecuteEditDate, but the dialog reports through a callback instead of an
        /// awaited result.
        /// </summary>
        private void ExecuteEditDateTime(WOMeterVM toEdit)
        {
            if (toEdit != null && toEdit.IsEdited)
            {
                currentEdit = toEdit;
                messDial.AskDateTime(currentEdit.NewDate.UtcDateTime,
                                    transService.GetLabel(DMA.Common.Enums.Label.Date),
                                    transService.GetLabel(DMA.Common.Enums.Label.InsertValue),
                        OnDateEdited);
            }
            else
                currentEdit = null;
        }

        private async Task ExecuteEditTime(WOMeterVM toEdit)
        {
            if (toEdit != null && toEdit.IsEdited)
            {
                currentEdit = toEdit;
                OnDateEdited(await messDial.AskTimeAsync(currentEdit.NewDate.UtcDateTime, transService.GetLabel(DMA.Common.Enums.Label.Date), transService.GetLabel(DMA.Common.Enums.Label.InsertValue)));
            }
            else
                currentEdit = null;
        }

        /// <summary>
        /// DateTime.MinValue is treated as no selection and leaves currentEdit set. Otherwise the
        /// chosen time is compared in local time against now plus one minute: with now at 10:00,
        /// 10:00:30 is accepted and 10:02 is rejected with a message. currentEdit is cleared in
        /// both of those cases.
        /// </summary>
        private void OnDateEdited(DateTime utcDateTime)
        {
            if (currentEdit != null && !utcDateTime.Equals(DateTime.MinValue))
            {
                DateTime localTimeFromUtcTime = utcDateTime.ToLocalTime();
                DateTime maxLocalTime = cultureAndGlobalizationService.GetDateTimeNow().ToLocalTime().AddMinutes(1);

                if (localTimeFromUtcTime.CompareTo(maxLocalTime) < 0)
                {
                    // Stored with the local timezone offset produced by the culture service.
                    DateTimeOffset dateTO = cultureAndGlobalizationService.FromUtcAndLocalTimezone(utcDateTime);
                    currentEdit.NewDate = dateTO;
                    // Raising Meters makes bindings read the property again, which rebuilds the
                    // rows from the updated meter data.
                    RaisePropertyChanged(() => Meters);
                    SetSyncWanted();
                }
                else
                    messDial.SendMessage(transService.GetLabel(DMA.Common.Enums.Label.FutureDateError));

                currentEdit = null;
            }
        }

        /// <summary>
        /// Applies the value through NewValue, so a first value also stamps the date; it then
        /// refreshes the rows, flags the document for sync and ends the edit.
        /// </summary>
        private void SetValue(decimal val)
        {
            if (currentEdit != null)
            {
                currentEdit.NewValue = val;
                RaisePropertyChanged(() => Meters);
                SetSyncWanted();
                currentEdit = null;
            }
        }
    }
}
