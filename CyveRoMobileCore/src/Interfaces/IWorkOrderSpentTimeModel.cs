/*
 * Describes a timed work-order entry: its begin date, accumulated span, code and sync-wanted
 * flags, on top of IBusinessEntity.
 */
using DMA.Common.Interfaces;
using System;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IWorkOrderSpentTimeModel : IBusinessEntity
    {
        DateTimeOffset BeginDate { get; set; }
        bool IsForceBeginDate { get; set; }
        string Code { get; set; }
        bool? OldSyncWanted { get; set; }
        TimeSpan SpentTimeSpan { get; set; }
        bool SyncWanted { get; set; }
    }
}
