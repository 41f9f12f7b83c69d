/*
 * Sync service for back-office storage locations. It stores the last sync date and the daily
 * complete flag in the main settings, so InitSyncDate reads and writes persisted state for this
 * type.
 */
using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Logging;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal;

public class StorageLocationDeltaSyncService : DeltaSyncService<BackOfficeStorageLocation>
{
    public StorageLocationDeltaSyncService(IBackOfficeComFactory backOfficeComFactory,
        IMainSettings mainSettings, IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService) : 
        base(backOfficeComFactory, mainSettings, mvxLogProvider, typeToUrlService)
    {
    }

    public override bool DailyCompleteSyncDone
    {
        get => Settings.StorageLocationDailyCompleteSyncDone;
        set => Settings.StorageLocationDailyCompleteSyncDone = value;
    }

    public override DateTime LastSyncDate
    {
        get => Settings.LastStorageLocationSyncDate;
        set => Settings.LastStorageLocationSyncDate = value;
    }

    /// <summary>
    /// Calls the settings' reset for the storage location sync date and sets the daily flag to
    /// true. InitSyncDate will not reset again until the server's day or month differs from the
    /// last sync date.
    /// </summary>
    public override void ResetLastSyncDate()
    {
        Settings.ResetLastStorageLocationSyncDate();
        Settings.StorageLocationDailyCompleteSyncDone = true;
    }
}
