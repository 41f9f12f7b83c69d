/*
 * Configures the base DeltaSyncService for BackOfficeAsset items. Unlike the sibling services, its
 * sync bookkeeping is stored through the inherited Settings member, so the daily-complete flag and
 * the last sync date persist beyond this instance.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Logging;
using System;

namespace CyveRo.Mobile.Core.Sal
{
    public class AssetDeltaSyncService : DeltaSyncService<BackOfficeAsset>
    {
        public AssetDeltaSyncService(IBackOfficeComFactory backOfficeComFactory, IMainSettings mainSettings, IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService) : base(backOfficeComFactory,
              mainSettings,
              mvxLogProvider,
              typeToUrlService)
        {
        }

        /// <summary>
        /// Reads and writes go directly to the settings store, so every instance sees the same
        /// flag.
        /// </summary>
        public override bool DailyCompleteSyncDone
        {
            get => Settings.AssetDailyCompleteSyncDone;
            set => Settings.AssetDailyCompleteSyncDone = value;
        }

        public override DateTime LastSyncDate
        {
            get => Settings.LastAssetSyncDate;
            set => Settings.LastAssetSyncDate = value;
        }

        /// <summary>
        /// The reset has two steps: it clears the stored date through the settings, then marks the
        /// daily complete sync as done. A caller that resets therefore also suppresses another
        /// daily complete sync until the flag is set false again.
        /// </summary>
        public override void ResetLastSyncDate()
        {
            Settings.ResetLastAssetSyncDate();
            Settings.AssetDailyCompleteSyncDone = true;
        }
    }
}
