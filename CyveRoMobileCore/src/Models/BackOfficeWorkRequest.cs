/*
 * Holds a work request received from the back office, with the same two-form date storage as the
 * app-side request. Each DateTimeOffset is serialized but not stored, and its UTC-plus-offset pair
 * is stored but not serialized. The setters keep the pairs current, and FromDB rebuilds the dates
 * after a load from SQLite.
 */
using System;
using System.Collections.Generic;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeWorkRequest : BackOfficeWorkRequestMobile<WRNewWorkRequestRecipient, WReqBackOfficeFiles>
        , IBusinessEntity, IDeltaSyncItem
    {
        #region PRIVATE FIELDS
        private DateTimeOffset creationDate;

        private DateTimeOffset dueStartDate;
        #endregion

        public BackOfficeWorkRequest()
        {
            // Starts with an empty file list, so the collection is not null on a new instance.
            Files = new List<WReqBackOfficeFiles>();
        }

        [Ignore]
        public override DateTimeOffset CreationDate
        {
            get
            {
                return creationDate;
            }

            set
            {
                creationDate = value;
                // Refreshing the pair here means a date arriving through JSON is stored together
                // with its own offset.
                Update();
            }
        }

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
        public TimeSpan CreationDateOffset { get; set; }

        [JsonIgnore]
        public DateTime CreationDateUtc { get; set; }

        [JsonIgnore]
        public TimeSpan DueStartDateOffset { get; set; }

        [JsonIgnore]
        public DateTime DueStartDateUtc { get; set; }

        #region PUBLIC METHODS
        /// <summary>
        /// Assigns the backing fields rather than the properties, so rebuilding the dates does not
        /// rewrite the stored pairs.
        /// </summary>
        public void FromDB(ICultureAndGlobalizationService cultureAndGlobalizationService)
        {
            creationDate = cultureAndGlobalizationService.FromUtcAndOffset(CreationDateUtc, CreationDateOffset);
            dueStartDate = cultureAndGlobalizationService.FromUtcAndOffset(DueStartDateUtc, DueStartDateOffset);
        }
        #endregion

        #region PRIVATE METHODS
        private void Update()
        {
            CreationDateUtc = CreationDate.UtcDateTime;
            CreationDateOffset = CreationDate.Offset;
        }

        private void UpdateDueStartDate()
        {
            DueStartDateUtc = DueStartDate.UtcDateTime;
            DueStartDateOffset = DueStartDate.Offset;
        }
        #endregion 

        /// <summary>
        /// Forwards the interface Id to the inherited Id.
        /// </summary>
        string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }
    }
}
