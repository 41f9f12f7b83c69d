/*
 * Base for one meter row in a list of readings, exposing the readable's name and unit and the
 * optional reading's date and value in display form. Subclasses supply Readable, Input and the
 * delete action. The derived properties are worked out from Input on every read, so a null Input
 * gives a row that is not edited, with MinValue, zero or empty strings. IsEven and IsLast raise
 * property change notifications when set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.ViewModels.Meters
{
    public abstract class ReadableLineViewModel : MvxNotifyPropertyChanged, IBaseVMLine
    {
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private IMvxAsyncCommand deleteMeterInputCommand;
        private bool isEven = false;
        private bool isLast = false;
        private readonly IList<BackOfficeUnit> units;

        public ReadableLineViewModel(
            IList<BackOfficeUnit> units,
            IBackOfficeParametersService backOfficeParametersService,
            ICultureAndGlobalizationService cultureAndGlobalizationService)
        {
            // units and the culture service are required and throw if null; the back-office
            // parameters service is stored without a check.
            this.units = units ?? throw new ArgumentNullException(nameof(units));
            this.cultureAndGlobalizationService = cultureAndGlobalizationService ?? throw new ArgumentNullException(nameof(cultureAndGlobalizationService));

            BackOfficeParametersService = backOfficeParametersService;
        }

        public abstract IReadableInput Input { get; }

        protected IBackOfficeParametersService BackOfficeParametersService { get; private set; }

        public abstract IBackOfficeAssetReadable Readable { get; }

        public string AssetId => Readable.AssetId;

        public string AssetName { get; set; }

        /// <summary>
        /// Without an input, MinValue stands in for the date.
        /// </summary>
        public DateTimeOffset InputDate => Input?.InputDate ?? DateTimeOffset.MinValue;

        public string InputDateString => Input != null ? cultureAndGlobalizationService.DisplayDateAndTime(Input.InputDate) : string.Empty;

        public virtual bool IsDiffenrentialVisible => false;

        /// <summary>
        /// Read from the back-office meter parameters on every access, so it is not cached.
        /// </summary>
        public bool IsDiffenrentialVisibleBOParameter => BackOfficeParametersService.GetAssetMetersParameters().DisplayAssetDiffenrential;

        public bool IsEdited => Input != null;

        public bool IsEven
        {
            get
            {
                return isEven;
            }

            set
            {
                SetProperty(ref isEven, value);
            }
        }

        public bool IsLast
        {
            get
            {
                return isLast;
            }

            set
            {
                SetProperty(ref isLast, value);
            }
        }

        public string Name => Readable.Name;

        /// <summary>
        /// Uses the name of the first unit whose Id equals Readable.UnitId; if no unit matches, the
        /// empty placeholder is shown.
        /// </summary>
        public string Unit => units.FirstOrDefault(x => x.Id == Readable.UnitId)?.Name ?? StringHelper.EmptyPlaceHolder;

        public decimal Value => Input?.Value ?? Decimal.Zero;

        /// <summary>
        /// Value and unit are separated by two spaces and formatted in the current culture, e.g.
        /// 12.5 and "kWh" give "12.5  kWh" under an English culture.
        /// </summary>
        public string ValueAndUnit => Input != null ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}  {1}", Input.Value, Unit) : string.Empty;

        /// <summary>
        /// The command is created on first access and reused after that.
        /// </summary>
        public IMvxAsyncCommand DeleteMeterInputCommand => deleteMeterInputCommand ?? (deleteMeterInputCommand = new MvxAsyncCommand(ExecuteDeleteInput));

        protected abstract Task ExecuteDeleteInput();
    }
}
