/*
 * Holds a locally created work request whose dates are kept in two forms. The DateTimeOffset
 * values are serialized to JSON but not stored by SQLite. Their UTC-plus-offset pairs are stored
 * by SQLite but left out of JSON. Each date setter refreshes its pair at once, so a value set in
 * code or by JSON deserialization is ready to save. After a row is loaded, FromDB must be called
 * to rebuild the DateTimeOffset values from the stored pairs.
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
    public class AppWorkRequest : AppWorkRequestMobile<WRNewWorkRequestRecipient>, IBusinessEntity
    {
        #region Private properties
        private DateTimeOffset creationDate;

        private DateTimeOffset dueStartDate;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Starts a new request with an empty file list, all sync flags cleared and an empty
        /// back-office id, so none of them is null before first use.
        /// </summary>
        public AppWorkRequest()
        {
            ForeignFiles = new List<WReqFile>();
            HasSyncError = false;
            SyncWanted = false;
            IsSended = false;
            BackOfficeId = string.Empty;
        }
        #endregion

        /// <summary>
        /// Stored locally by SQLite but never sent in JSON.
        /// </summary>
        [JsonIgnore]
        public string BackOfficeId { get; set; }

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
                // Refreshes CreationDateUtc and CreationDateOffset from the new value; for example
                // 09:30 at -05:00 becomes 14:30 UTC with an offset of -5 hours.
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

        /// <summary>
        /// Held only in memory, since it is ignored by both SQLite and JSON.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public List<WReqFile> ForeignFiles { get; set; }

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
        /// Sets the backing fields directly rather than the properties, so the loaded pairs are not
        /// rewritten; until this runs, both dates keep the default DateTimeOffset.MinValue.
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
        /// The sync flags are stored locally but not serialized.
        /// </summary>
        [JsonIgnore]
        public bool HasSyncError { get; set; }

        [JsonIgnore]
        public bool SyncWanted
        {
            get;
            set;
        }

        string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }
    }
}
