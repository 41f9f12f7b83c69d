/*
 * Sync service for back-office issuers. Its last sync date and daily flag are plain properties of
 * the instance, not settings, so a new instance starts with default values.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Logging;
using System;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal;

public class IssuerDeltaSyncService : DeltaSyncService<BackOfficeIssuer>
{

    public IssuerDeltaSyncService(IBackOfficeComFactory backOfficeComFactory, IMainSettings mainSettings, IMvxLogProvider mvxLogProvider,
        ITypeToUrlService typeToUrlService) : base(backOfficeComFactory, mainSettings, mvxLogProvider, typeToUrlService)
    {

    }
    public override bool DailyCompleteSyncDone { get; set; }

    public override DateTime LastSyncDate { get; set; }


    /// <summary>
    /// This does nothing, so when InitSyncDate asks for a reset, both properties stay as they are.
    /// </summary>
    public override void ResetLastSyncDate()
    {

    }
}
