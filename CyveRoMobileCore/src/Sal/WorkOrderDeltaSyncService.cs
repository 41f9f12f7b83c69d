/*
 * Sync service for work orders. Its last sync date and daily complete flag are backed by the work
 * order entries in the main settings, so the base class's reset decisions use stored values.
 */
using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Logging;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal;

public class WorkOrderDeltaSyncService : DeltaSyncService<WorkOrder>
{

    public WorkOrderDeltaSyncService(IBackOfficeComFactory backOfficeComFactory,
        IMainSettings mainSettings, IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService) : 
        base(backOfficeComFactory, mainSettings, mvxLogProvider, typeToUrlService)
    {
    }

    public override bool DailyCompleteSyncDone
    {
        get => Settings.WorkOrderDailyCompleteSyncDone;
        set => Settings.WorkOrderDailyCompleteSyncDone = value;
    }

    public override DateTime LastSyncDate
    {
        get => Settings.LastWorkOrderSyncDate;
        set => Settings.LastWorkOrderSyncDate = value;
    }

    /// <summary>
    /// Calls the work order reset in the settings, then sets the daily flag to true. InitSyncDate
    /// clears that flag again only when the server's day or month differs from the last sync date.
    /// </summary>
    public override void ResetLastSyncDate()
    {
        Settings.ResetLastWorkOrderSyncDate();
        Settings.WorkOrderDailyCompleteSyncDone = true;
    }
}
