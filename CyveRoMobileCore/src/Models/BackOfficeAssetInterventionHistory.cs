/*
 * Past intervention on an asset, whose optional end date is stored as a nullable UTC DateTime and
 * offset pair. The setter splits the date into the pair, and FromDB joins the pair back after
 * loading.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using Newtonsoft.Json;
using SQLite;
using System;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSAssetInterventionHistory")]
    public class BackOfficeAssetInterventionHistory : DMA.Common.Models.BackOfficeAssetInterventionMobile, IBusinessEntity, IDeltaSyncItem
    {
        /// <summary>
        /// Backing field; FromDB assigns it directly so the stored pair is not rewritten.
        /// </summary>
        private DateTimeOffset? endDate;

        public string AssetId { get; set; }

        [Ignore]
        public override DateTimeOffset? EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                UpdateEndDate();
            }
        }

        [JsonIgnore]
        public TimeSpan? EndDateOffset
        {
            get;
            set;
        }

        [JsonIgnore]
        public DateTime? EndDateUtc
        {
            get;
            set;
        }

        /// <summary>
        /// Rebuilds the end date only when both halves are present; if either is null, the date
        /// becomes null.
        /// </summary>
        public void FromDB(ICultureAndGlobalizationService cultureAndGlobalizationService)
        {
            if (EndDateUtc.HasValue && EndDateOffset.HasValue)
            {
                endDate = cultureAndGlobalizationService.FromUtcAndOffset(EndDateUtc.Value, EndDateOffset.Value);
            }
            else
            {
                endDate = null;
            }
        }

        /// <summary>
        /// A null date clears both halves, so they stay either both set or both null.
        /// </summary>
        private void UpdateEndDate()
        {
            EndDateUtc = endDate?.UtcDateTime;
            EndDateOffset = endDate?.Offset;
        }
    }
}
