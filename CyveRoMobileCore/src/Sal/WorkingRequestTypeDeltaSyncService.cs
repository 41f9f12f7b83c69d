/*
 * Sync service for back-office working request types. It maps the last sync date and daily
 * complete flag onto the settings entries for this type, so the base class reads and writes stored
 * state.
 */
using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Logging;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal;

/// <summary>
///     Delta/Change tracking per WorkingRequestType
/// </summary>
public class WorkingRequestTypeDeltaSyncService : DeltaSyncService<BackOfficeWorkingRequestType>
{
    public WorkingRequestTypeDeltaSyncService(IBackOfficeComFactory backOfficeComFactory,
        IMainSettings mainSettings, IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService) : base(backOfficeComFactory, mainSettings, mvxLogProvider, typeToUrlService)
    {
    }

    /// <summary>
    /// The flag is cleared by InitSyncDate when the server's day or month differs from
    /// LastSyncDate. While it is false, a reset happens once the configured reset time has been
    /// reached.
    /// </summary>
    public override bool DailyCompleteSyncDone
    {
        get => Settings.WorkingRequestTypeDailyCompleteSyncDone;
        set => Settings.WorkingRequestTypeDailyCompleteSyncDone = value;
    }

    public override DateTime LastSyncDate
    {
        get => Settings.LastWorkingRequestTypeSyncDate;
        set => Settings.LastWorkingRequestTypeSyncDate = value;
    }

    /// <summary>
    /// Calls the settings' reset for this type's sync date, then sets the daily flag to true, so no
    /// further reset happens that day.
    /// </summary>
    public override void ResetLastSyncDate()
    {
        Settings.ResetLastWorkingRequestTypeSyncDate();
        Settings.WorkingRequestTypeDailyCompleteSyncDone = true;
    }
}
