/*
 * Ties the generic delta sync base to BackOfficeInventory and routes both sync values through
 * Settings instead of instance fields, so nothing is cached in this object.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Logging;
using System;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Sal
{
    public class BackOfficeInventoryDeltaSyncService : DeltaSyncService<BackOfficeInventory>
    {
        public BackOfficeInventoryDeltaSyncService(IBackOfficeComFactory backOfficeComFactory, IMainSettings mainSettings, IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService) : base(backOfficeComFactory, mainSettings, mvxLogProvider, typeToUrlService)
        {
        }

        /// <summary>
        /// Every get and set goes straight to Settings.BackOfficeInventoryDailyCompleteSyncDone.
        /// </summary>
        public override bool DailyCompleteSyncDone
        {
            get
            {
                return Settings.BackOfficeInventoryDailyCompleteSyncDone;
            }

            set
            {
                Settings.BackOfficeInventoryDailyCompleteSyncDone = value;
            }
        }

        /// <summary>
        /// Every get and set goes straight to Settings.LastBackOfficeInventorySyncDate.
        /// </summary>
        public override DateTime LastSyncDate
        {
            get
            {
                return Settings.LastBackOfficeInventorySyncDate;
            }

            set
            {
                Settings.LastBackOfficeInventorySyncDate = value;
            }
        }

        public override void ResetLastSyncDate()
        {
            // Clears the stored date through Settings before the flag is set.
            Settings.ResetLastBackOfficeInventorySyncDate();
            // Set to true after the reset, so a reset also counts as the daily complete sync being
            // done.
            Settings.BackOfficeInventoryDailyCompleteSyncDone = true;
        }

    }
}
