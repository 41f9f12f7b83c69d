/*
 * Decides whether a local user line matches its back-office copy, judging only the RefUser strings
 * through the shared back-office string comparison.
 */
using DMA.Common;
using CyveRo.Mobile.Core.Models;
using DMA.Common.ModelsAbstractClass;
using CyveRo.Mobile.Core.Helpers; 

namespace CyveRo.Mobile.Core.Sal
{
    public class UserInWorkOrdersLineComparisonService : BackOfficeComparisonService<UserInWosLine>
    {
         
        public override bool IsEqual(UserInWosLine currentInstance, UserInWosLine backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            // A null on either side, even both, yields false, though both instances are already
            // stored.
            if (BackOfficeInstance != null && CurrentInstance != null)
                {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.RefUser, BackOfficeInstance.RefUser);
                }
                return false;
            }
    }
}
