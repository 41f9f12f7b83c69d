/*
 * Sync service for back-office technicians. Its last sync date and daily flag are plain properties
 * of the instance, not settings, so they start at default values for each instance.
 */
using System;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.Sal;

public class TechnicianDeltaSyncService : DeltaSyncService<BackOfficeTechnician>
{
    public TechnicianDeltaSyncService(IBackOfficeComFactory backOfficeComFactory, IMainSettings mainSettings,
        IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService) : base(backOfficeComFactory, mainSettings, mvxLogProvider, typeToUrlService)
    {
    }

    public override bool DailyCompleteSyncDone { get; set; }

    public override DateTime LastSyncDate { get; set; }
    /// <summary>
    /// This does nothing, so InitSyncDate's reset leaves LastSyncDate and DailyCompleteSyncDone
    /// unchanged.
    /// </summary>
    public override void ResetLastSyncDate()
    {
    }
}
