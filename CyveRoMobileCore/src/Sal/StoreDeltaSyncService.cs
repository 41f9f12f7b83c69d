/*
 * Sync service for back-office stores. It maps the last sync date and the daily complete flag onto
 * the store entries in the main settings.
 */
using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Logging;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal;

public class StoreDeltaSyncService : DeltaSyncService<BackOfficeStore>
{
    public StoreDeltaSyncService(IBackOfficeComFactory backOfficeComFactory, IMainSettings mainSettings,
        IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService) : base(backOfficeComFactory, mainSettings, mvxLogProvider, typeToUrlService)
    {
    }

    public override bool DailyCompleteSyncDone
    {
        get => Settings.StoreDailyCompleteSyncDone;
        set => Settings.StoreDailyCompleteSyncDone = value;
    }

    public override DateTime LastSyncDate
    {
        get => Settings.LastStoreSyncDate;
        set => Settings.LastStoreSyncDate = value;
    }

    /// <summary>
    /// Calls the store-specific reset in the settings, then marks the daily complete sync as done.
    /// This flag stops further resets until the day or month changes.
    /// </summary>
    public override void ResetLastSyncDate()
    {
        Settings.ResetLastStoreSyncDate();
        Settings.StoreDailyCompleteSyncDone = true;
    }
}
