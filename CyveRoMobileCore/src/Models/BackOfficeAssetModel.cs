/*
 * Asset model entity for delta sync; its Bodies list is not a SQLite column.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using SQLite;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSAssetModel")]
    public class BackOfficeAssetModel : DMA.Common.Models.BackOfficeAssetModel, IBusinessEntity, IDeltaSyncItem
    {
        /// <summary>
        /// Null until assigned; it is not loaded with the row.
        /// </summary>
        [Ignore]
        public IList<BackOfficeAssetModelBody> Bodies { get; set; }
    }
}
