/*
 * Configures the base DeltaSyncService for BackOfficeAssetFamily items. It reuses the base sync
 * logic and only overrides the bookkeeping members with non-persistent placeholders.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Logging;
using System;

namespace CyveRo.Mobile.Core.Sal
{
    public class AssetFamilyDeltaSyncService : DeltaSyncService<BackOfficeAssetFamily>
    {
        public AssetFamilyDeltaSyncService(IBackOfficeComFactory backOfficeComFactory, IMainSettings mainSettings, IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService) : base(backOfficeComFactory, mainSettings, mvxLogProvider, typeToUrlService)
        {
        }

        /// <summary>
        /// These are in-memory auto-properties with default starting values. ResetLastSyncDate is
        /// an empty override, so calling it changes neither value.
        /// </summary>
        public override bool DailyCompleteSyncDone { get; set; }
        public override DateTime LastSyncDate { get; set; }
        public override void ResetLastSyncDate() { }
    }
}
