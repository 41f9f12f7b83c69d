/*
 * Sync service for back-office recipients. Its last sync date and daily flag are plain properties
 * of the instance, not settings, so each new instance starts from default values.
 */
using System;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.Sal;

public class RecipientDeltaSyncService : DeltaSyncService<BackOfficeRecipient>
{
    public RecipientDeltaSyncService(IBackOfficeComFactory backOfficeComFactory, IMainSettings mainSettings,
        IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService) : base(backOfficeComFactory, mainSettings, mvxLogProvider, typeToUrlService)
    {
    }

    public override bool DailyCompleteSyncDone { get; set; }

    public override DateTime LastSyncDate { get; set; }
    /// <summary>
    /// This does nothing, so a reset requested by InitSyncDate changes neither property.
    /// </summary>
    public override void ResetLastSyncDate()
    {
    }
}
