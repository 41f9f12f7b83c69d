using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Work report entered on the device for a work order downloaded from the back office.
    /// </summary>
    public class AppWorkReportMobile<TJobTask, TJobTaskTask, TMeter, TNewPart, TPart, TNewTechnician, TTechnician, TTask>
    {
        /// <summary>
        /// A report is created on the device, so it gets its own identifier at once.
        /// </summary>
        public AppWorkReportMobile()
        {
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Identifier of the work report; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Code of the work order reported on.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Identifier of the work order reported on.
        /// </summary>
        public string RefWo { get; set; }

        /// <summary>
        /// Identifier of the work state chosen.
        /// </summary>
        public string RefState { get; set; }

        /// <summary>
        /// Identifier of the work type chosen.
        /// </summary>
        public string RefType { get; set; }

        /// <summary>
        /// Identifier of the work technology chosen.
        /// </summary>
        public string RefTechnology { get; set; }

        /// <summary>
        /// Identifier of the component worked on.
        /// </summary>
        public string RefComponent { get; set; }

        /// <summary>
        /// Identifier of the component chosen on the report screen.
        /// </summary>
        public string ComponentId { get; set; }

        /// <summary>
        /// Report text entered by the technician.
        /// </summary>
        public string Report { get; set; }

        /// <summary>
        /// Identifier of the diagnosed cause.
        /// </summary>
        public string CauseId { get; set; }

        /// <summary>
        /// Identifier of the diagnosed effect.
        /// </summary>
        public string EffectId { get; set; }

        /// <summary>
        /// Identifier of the remedy applied.
        /// </summary>
        public string RemedyId { get; set; }

        /// <summary>
        /// Whether the report closes the work order.
        /// </summary>
        public bool WOClosure { get; set; }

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

        /// <summary>
        /// Whether the report is to be sent at the next synchronisation.
        /// </summary>
        [JsonIgnore]
        public bool SyncWanted { get; set; }

        /// <summary>
        /// SyncWanted as it was before the current edit; null when none was recorded.
        /// </summary>
        [JsonIgnore]
        public bool? OldSyncWanted { get; set; }

        /// <summary>
        /// Whether the back office refused the report at the last send.
        /// </summary>
        [JsonIgnore]
        public bool HasSyncError { get; set; }

        /// <summary>
        /// Jobs of the report; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TJobTask> JobTasks { get; set; }

        /// <summary>
        /// Jobs changed against the work order, each with its changed lines only; built when sending.
        /// </summary>
        [Ignore]
        public List<TJobTask> JobTasksToSend { get; set; }

        /// <summary>
        /// Tasks of the report; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TTask> Tasks { get; set; }

        /// <summary>
        /// Tasks changed against the work order; built when sending.
        /// </summary>
        [Ignore]
        public List<TTask> TasksToSend { get; set; }

        /// <summary>
        /// Meter lines of the report; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TMeter> Meters { get; set; }

        /// <summary>
        /// Changes to the parts of the work order; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TPart> Parts { get; set; }

        /// <summary>
        /// Parts added on the device; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TNewPart> NewParts { get; set; }

        /// <summary>
        /// Changes to the technicians of the work order; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TTechnician> Technicians { get; set; }

        /// <summary>
        /// Technicians added on the device; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TNewTechnician> NewTechnicians { get; set; }
    }
}
