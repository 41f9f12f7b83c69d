/*
 * Meter version of the measure line: it holds a required meter and an optional meter input and
 * exposes them through Readable and Input. It adds a differential-visibility rule and hands
 * deletion of the line back to the owner's callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Interfaces;
using DMA.Common.Models;


namespace CyveRo.Mobile.Core.ViewModels.Meters
{
    public class MeterLineViewModel : ReadableLineViewModel
    {
        private readonly BackOfficeAssetMeter backOfficeAssetMeter;
        private readonly BackOfficeAssetMeterInput backOfficeAssetMeterInput;
        private readonly Func<MeterLineViewModel, Task> deleteMeterInputFunc;

        public MeterLineViewModel(BackOfficeAssetMeter backOfficeAssetMeter, BackOfficeAssetMeterInput backOfficeAssetMeterInput,
            Func<MeterLineViewModel, Task> deleteMeterInputFunc, IList<BackOfficeUnit> units,
            IBackOfficeParametersService backOfficeParametersService, ICultureAndGlobalizationService cultureAndGlobalizationService)
            : base(units, backOfficeParametersService, cultureAndGlobalizationService)
        {
            this.deleteMeterInputFunc = deleteMeterInputFunc;

            // A null meter throws here, so IsDiffenrentialVisible can read the meter's flag
            // without a null check. The input is not checked and may be null.
            this.backOfficeAssetMeter = backOfficeAssetMeter ?? throw new ArgumentNullException(nameof(backOfficeAssetMeter));
            this.backOfficeAssetMeterInput = backOfficeAssetMeterInput;
        }

        public override IReadableInput Input => backOfficeAssetMeterInput;

        /// <summary>
        /// True only when the meter itself is differential and the base's back-office parameter
        /// also allows it. If either one is false, the result is false.
        /// </summary>
        public override bool IsDiffenrentialVisible => backOfficeAssetMeter.IsDiffenrential && IsDiffenrentialVisibleBOParameter;

        public override IBackOfficeAssetReadable Readable => backOfficeAssetMeter;

        protected override async Task ExecuteDeleteInput()
        {
            // The callback is optional; when it is null, deleting is a no-op.
            if (deleteMeterInputFunc != null)
                await deleteMeterInputFunc(this);
        }
    }
}
