/*
 * Sync service for back-office work requests. It keeps its last sync date and daily complete flag
 * in the main settings, so InitSyncDate works on values that are stored, not held in memory.
 */
using System;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.Sal;

public class WorkRequestDeltaSyncService : DeltaSyncService<BackOfficeWorkRequest>
{
    public WorkRequestDeltaSyncService(IBackOfficeComFactory backOfficeComFactory,
        IMainSettings mainSettings, IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService) : base(backOfficeComFactory, mainSettings, mvxLogProvider, typeToUrlService)
    {
    }
    public override bool DailyCompleteSyncDone
    {
        get => Settings.WorkRequestDailyCompleteSyncDone;
        set => Settings.WorkRequestDailyCompleteSyncDone = value;
    }

    public override DateTime LastSyncDate
    {
        get => Settings.LastWorkRequestSyncDate;
        set => Settings.LastWorkRequestSyncDate = value;
    }

    /// <summary>
    /// Calls the work request reset in the settings and marks the daily complete sync as done.
    /// InitSyncDate then skips the reset-time check until the day or month changes.
    /// </summary>
    public override void ResetLastSyncDate()
    {
        Settings.ResetLastWorkRequestSyncDate();
        Settings.WorkRequestDailyCompleteSyncDone = true;
    }
}
