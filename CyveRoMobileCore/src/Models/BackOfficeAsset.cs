/*
 * Asset entity that adds reading inputs and a display string to the shared mobile asset model.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using SQLite;
using System.Collections.Generic;
using System.Globalization;

namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeAsset : DMA.Common.Models.BackOfficeAssetMobile<BackOfficeAssetBody, BackOfficeAssetMeter, BackOfficeAssetMeasure, BackOfficeAssetFile>, IBusinessEntity, IDeltaSyncItem
    {
        /// <summary>
        /// Neither input list is stored by SQLite and neither has an initializer, so both stay null
        /// until assigned.
        /// </summary>
        [Ignore]
        public IList<BackOfficeAssetMeasureInput> MeasureInputs { get; set; }

        [Ignore]
        public IList<BackOfficeAssetMeterInput> MeterInputs { get; set; }

        /// <summary>
        /// Produces "Code - Designation" with invariant formatting; a null part formats as empty.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", Code, Designation);
        }
    }
}
