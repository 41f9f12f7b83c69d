/*
 * File entities for the mobile database. AppFile keeps its creation date as a DateTimeOffset in
 * memory but persists it as a UTC DateTime plus an offset column. The CreationDate setter
 * refreshes both columns, and FromDB rebuilds the date from them after a row is read, so a loaded
 * file reports the default date until FromDB has run. Subclasses add an indexed reference column
 * kept out of JSON, and the back-office wrappers route IBusinessEntity.Id to their base Id.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using SQLite;
using System;

namespace CyveRo.Mobile.Core.Models
{
    public abstract class AppFile : FileMobileAbstract, IBusinessEntity
    {
        private DateTimeOffset creationDate = default(DateTimeOffset);

        protected AppFile()
        {
            // Nothing
        }

        /// <summary>
        /// Not stored by SQLite; setting 10:00 at +02:00 stores CreationDateUtc 08:00 and
        /// CreationDateOffset 02:00.
        /// </summary>
        [Ignore]
        public DateTimeOffset CreationDate
        {
            get
            {
                return this.creationDate;
            }

            set
            {
                this.creationDate = value;
                this.Update();
            }
        }

        [JsonIgnore]
        public TimeSpan CreationDateOffset { get; set; }

        [JsonIgnore]
        public DateTime CreationDateUtc { get; set; }

        /// <summary>
        /// Writes the field rather than the property, so Update does not run and the stored columns
        /// stay as they were read; combining them is left to the service.
        /// </summary>
        public void FromDB(ICultureAndGlobalizationService cultureAndGlobalizationService)
        {
            creationDate = cultureAndGlobalizationService.FromUtcAndOffset(this.CreationDateUtc, this.CreationDateOffset);
        }

        private void Update()
        {
            this.CreationDateUtc = this.CreationDate.UtcDateTime;
            this.CreationDateOffset = this.CreationDate.Offset;
        }

        /// <summary>
        /// Explicit implementation so IBusinessEntity callers read and write the inherited Id.
        /// </summary>
        string IBusinessEntity.Id
        {
            get => base.Id;
            set => base.Id = value;
        }
    }

    public class AppWOFile : AppFile
    {
        /// <summary>
        /// Not written to or read from JSON, and indexed for lookups by RefWO.
        /// </summary>
        [JsonIgnore]
        [Indexed]
        public string RefWO { get; set; } = string.Empty;
    }

    public class WOFile : BackOfficeWorkOrderFileMobile, IBusinessEntity
    {
        public WOFile()
        {
            // Starts RefWO as empty instead of null.
            this.RefWO = string.Empty;
        }

        string IBusinessEntity.Id
        {
            get => base.Id;
            set => base.Id = value;
        }
    }

    public class WOJobTaskFile : BackOfficeWorkOrderJobTaskFileMobile, IBusinessEntity
    {
        public WOJobTaskFile()
        {
        }

        string IBusinessEntity.Id
        {
            get => base.Id;
            set => base.Id = value;
        }
    }

    public class WORelatedFile : BackOfficeWorkOrderRelatedFileMobile, IBusinessEntity
    {
        public WORelatedFile()
        {
        }

        string IBusinessEntity.Id
        {
            get => base.Id;
            set => base.Id = value;
        }
    }

    public class WOSignature : BackOfficeWorkOrderSignatureMobile, IBusinessEntity
    {
        public WOSignature()
        {
        }

        string IBusinessEntity.Id
        {
            get => base.Id;
            set => base.Id = value;
        }
    }

    public class WReqBackOfficeFiles : BackOfficeWorkRequestFileMobile, IBusinessEntity
    {
        public WReqBackOfficeFiles()
        {
        }

        string IBusinessEntity.Id
        {
            get => base.Id;
            set => base.Id = value;
        }
    }

    public class WReqFile : AppFile
    {
        [JsonIgnore]
        [Indexed]
        public string RefWReq { get; set; } = string.Empty;
    }

    public class WRFile : AppFile
    {
        [JsonIgnore]
        [Indexed]
        public string RefWR { get; set; } = string.Empty;
    }

    public class WRSignature : AppFile
    {
        public string BOName { get; set; } = string.Empty;

        public bool IsSended { get; set; } = false;

        [JsonIgnore]
        [Indexed]
        public string RefWO { get; set; } = string.Empty;
    }
}
