/*
 * Sync service for back-office parts. Its last sync date and daily complete flag are read from and
 * written to the main settings, so the base class's checks work on stored values.
 */
using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Logging;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal;

public class PartDeltaSyncService : DeltaSyncService<BackOfficePart>
{

    public PartDeltaSyncService(IBackOfficeComFactory backOfficeComFactory,
        IMainSettings mainSettings, IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService) : 
        base(backOfficeComFactory, mainSettings, mvxLogProvider, typeToUrlService)
    {
    }

    public override bool DailyCompleteSyncDone
    {
        get => Settings.PartDailyCompleteSyncDone;
        set => Settings.PartDailyCompleteSyncDone = value;
    }

    public override DateTime LastSyncDate
    {
        get => Settings.LastPartSyncDate;
        set => Settings.LastPartSyncDate = value;
    }

    /// <summary>
    /// Calls the settings' reset for the part sync date, then marks the daily complete sync as
    /// done. This stops InitSyncDate from resetting again until the day or month changes.
    /// </summary>
    public override void ResetLastSyncDate()
    {
        Settings.ResetLastPartSyncDate();
        Settings.PartDailyCompleteSyncDone = true;
    }
}
