/*
 * Pairs a comparer and a syncer for UserInWosLine, both keyed on RefUser alone.
 */
using DMA.Common.Interfaces;
using DMA.Common.ModelsAbstractClass;
using DMA.Common.UtilsAbstractClass;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    public class UserInWosLineComparisonService : BackOfficeComparisonService<UserInWosLine>
    {
        /// <summary>
        /// Records both instances on the inherited properties first. It reports equality only when
        /// both are non-null and their RefUser values match under StringAreBackOfficeEqual; two
        /// nulls give false.
        /// </summary>
        public override bool IsEqual(UserInWosLine currentInstance, UserInWosLine backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefUser, BackOfficeInstance.RefUser);
            }
            return false;
        }
    }

    public class UserInWosLineSyncService : SyncService<UserInWosLine>
    {
        #region METHODS
        /// <summary>
        /// Copies RefUser from source to target and returns true. A null source leaves the target
        /// untouched and returns false, while a non-null source requires a non-null target.
        /// </summary>
        public override bool SyncBaseProperties(UserInWosLine sourceInstance, UserInWosLine targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;
            if (SourceInstance != null)
            {
                TargetInstance.RefUser = SourceInstance.RefUser;
                return true;
            }
            return false;
        }
        #endregion
    }
}
