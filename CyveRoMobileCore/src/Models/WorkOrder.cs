/*
 * Work order entity whose due start date is sent in JSON as a DateTimeOffset but stored in SQLite
 * as a UTC time plus an offset. The setter keeps that pair current, and FromDB rebuilds the date
 * after loading. The entity also carries a work report and a list of taken signatures that live
 * only in memory, because they are neither stored nor serialized.
 */
using System;
using System.Collections.Generic;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSWorkOrder")]
    public class WorkOrder : WorkOrderMobile<WOPart, WOTechnician, WOAuthorizedState, WOFile, WORelatedFile
        , WOJobTask, WOJobTaskTask, WOJobTaskFile, WOMeter, WOSignature, WOTask, UserInWosLine>
        , IBusinessEntity, IDeltaSyncItem
    {
        private DateTimeOffset dueStartDate;

        [Ignore]
        public override DateTimeOffset DueStartDate
        {
            get
            {
                return dueStartDate;
            }

            set
            {
                dueStartDate = value;
                UpdateDueStartDate();
            }
        }

        [JsonIgnore]
        public TimeSpan DueStartDateOffset { get; set; }

        [JsonIgnore]
        public DateTime DueStartDateUtc { get; set; }

        #region PUBLIC METHODS
        /// <summary>
        /// Writes the backing field directly, so the stored pair is left as loaded; without this
        /// call the due start date stays DateTimeOffset.MinValue.
        /// </summary>
        public void FromDB(ICultureAndGlobalizationService cultureAndGlobalizationService)
        {
            dueStartDate = cultureAndGlobalizationService.FromUtcAndOffset(DueStartDateUtc, DueStartDateOffset);
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Splits DueStartDate into a UTC instant and an offset. For example,
        /// 10:00 at +02:00 is stored as 08:00 UTC with an offset of 2 hours.
        /// </summary>
        private void UpdateDueStartDate()
        {
            DueStartDateUtc = DueStartDate.UtcDateTime;
            DueStartDateOffset = DueStartDate.Offset;
        }
        #endregion

        [JsonIgnore]
        [Ignore]
        public WorkReport WR
        {
            get;
            set;
        }

        /// <summary>
        /// Initialized to an empty list, so adding signatures needs no null check.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public List<WRSignature> TakenSignatures
        {
            get;
            set;
        } = new List<WRSignature>();

        string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }
    }
}
