/*
 * Copies the four version fields from one back-office version record onto another.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Sal;
using System.Net.Http;

namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeVersionSyncService : SyncService<BackOfficeVersion>
    {
        /// <summary>
        /// A null source returns false and leaves the target untouched. Otherwise the target must
        /// be non-null, and each field is copied with null turned into an empty string. For
        /// example, a null BackOfficeDatabaseName becomes "" on the target, and the call returns
        /// true.
        /// </summary>
        public override bool SyncBaseProperties(BackOfficeVersion sourceInstance, BackOfficeVersion targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                TargetInstance.BackOfficeDatabaseType = SourceInstance.BackOfficeDatabaseType != null ? SourceInstance.BackOfficeDatabaseType : string.Empty;
                TargetInstance.BackOfficeDatabaseName = SourceInstance.BackOfficeDatabaseName != null ? SourceInstance.BackOfficeDatabaseName : string.Empty;
                TargetInstance.BackOfficeDatabaseVersion = SourceInstance.BackOfficeDatabaseVersion != null ? SourceInstance.BackOfficeDatabaseVersion : string.Empty;
                TargetInstance.BackOfficeVersion = SourceInstance.BackOfficeVersion != null ? SourceInstance.BackOfficeVersion : string.Empty;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
