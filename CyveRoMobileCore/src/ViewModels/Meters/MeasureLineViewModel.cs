/*
 * Wraps one required measure and its optional reading input as a line view model. The
 * ReadableLineViewModel base reads them through the Readable and Input overrides. Deleting the
 * line is handed back to a callback supplied by the owner.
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
    public class MeasureLineViewModel : ReadableLineViewModel
    {
        private readonly BackOfficeAssetMeasure backOfficeAssetMeasure;
        private readonly BackOfficeAssetMeasureInput backOfficeAssetMeasureInput;
        private readonly Func<MeasureLineViewModel, Task> deleteMeterInputFunc;

        public MeasureLineViewModel(BackOfficeAssetMeasure backOfficeAssetMeter, BackOfficeAssetMeasureInput backOfficeAssetMeasureInput,
            Func<MeasureLineViewModel, Task> deleteMeterInputFunc, IList<BackOfficeUnit> units, 
            IBackOfficeParametersService backOfficeParametersService, ICultureAndGlobalizationService cultureAndGlobalizationService)
            : base(units, backOfficeParametersService, cultureAndGlobalizationService)
        {
            this.deleteMeterInputFunc = deleteMeterInputFunc;

            // The measure is required, so Readable is never null. The exception reports the
            // parameter name backOfficeAssetMeter. The input is stored without a check and may be
            // null, in which case Input returns null.
            this.backOfficeAssetMeasure = backOfficeAssetMeter ?? throw new ArgumentNullException(nameof(backOfficeAssetMeter));
            this.backOfficeAssetMeasureInput = backOfficeAssetMeasureInput;
        }

        public override IReadableInput Input => backOfficeAssetMeasureInput;

        public override IBackOfficeAssetReadable Readable => backOfficeAssetMeasure;

        protected override async Task ExecuteDeleteInput()
        {
            // With no callback, deleting does nothing. Otherwise this line itself is passed, so
            // the owner can tell which line to remove.
            if (deleteMeterInputFunc != null)
                await deleteMeterInputFunc(this);
        }
    }
}
