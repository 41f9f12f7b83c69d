using System;
using Newtonsoft.Json;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Report entered on the device for a work request.
    /// </summary>
    public class AppWorkRequestReportMobile<TMeter>
    {
        /// <summary>
        /// Identifier of the report; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Date the work began.
        /// </summary>
        public virtual DateTimeOffset BeginDate { get; set; }

        /// <summary>
        /// Date the downtime began.
        /// </summary>
        public virtual DateTimeOffset BeginDowntimeDate { get; set; }

        /// <summary>
        /// Time spent on the work.
        /// </summary>
        [JsonIgnore]
        public TimeSpan SpentTimeSpan { get; set; }

        /// <summary>
        /// Downtime of the asset.
        /// </summary>
        [JsonIgnore]
        public TimeSpan DowntimeTimeSpan { get; set; }

        /// <summary>
        /// Time spent on the work, in whole minutes.
        /// </summary>
        public virtual int SpentTime => (int)SpentTimeSpan.TotalMinutes;

        /// <summary>
        /// Downtime of the asset, in whole minutes.
        /// </summary>
        public virtual int DowntimeTime => (int)DowntimeTimeSpan.TotalMinutes;
    }
}
