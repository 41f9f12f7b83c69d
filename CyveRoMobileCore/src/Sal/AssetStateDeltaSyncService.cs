/*
 * Ties the generic delta sync base to BackOfficeAssetState and passes its four dependencies
 * straight through, keeping both sync values only in this object's own fields.
 */
using System;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.Sal
{
    public class AssetStateDeltaSyncService : DeltaSyncService<BackOfficeAssetState>
    {
        #region Override

        public AssetStateDeltaSyncService(IBackOfficeComFactory backOfficeComFactory, IMainSettings mainSettings, IMvxLogProvider mvxLogProvider, ITypeToUrlService typeToUrlService) : base(backOfficeComFactory, mainSettings, mvxLogProvider, typeToUrlService)
        {
        }

        /// <summary>
        /// An auto-property that starts false on each new instance.
        /// </summary>
        public override bool DailyCompleteSyncDone
        {
            get;
            set;
        }

        /// <summary>
        /// Starts at DateTime.MinValue on each new instance.
        /// </summary>
        public override DateTime LastSyncDate
        {
            get;
            set;
        }

        /// <summary>
        /// Empty, so a reset leaves both values as they are.
        /// </summary>
        public override void ResetLastSyncDate()
        {
        }
        #endregion

    }
}
