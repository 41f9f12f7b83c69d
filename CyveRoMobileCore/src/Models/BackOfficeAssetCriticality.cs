/*
 * Asset criticality entity for delta sync; its Bodies list is not a SQLite column.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using SQLite;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSAssetCriticality")]
    public class BackOfficeAssetCriticality : DMA.Common.Models.BackOfficeAssetCriticality, IBusinessEntity, IDeltaSyncItem
    {
        /// <summary>
        /// Null until assigned; it is not loaded with the row.
        /// </summary>
        [Ignore]
        public IList<BackOfficeAssetCriticalityBody> Bodies { get; set; }
    }
}
