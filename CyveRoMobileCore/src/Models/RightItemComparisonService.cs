/*
 * Treats a local RightItem as matching its back-office copy when Id, Visible and ReadOnly agree,
 * the same fields RightItemSyncService copies; both inputs are first saved in the inherited
 * CurrentInstance and BackOfficeInstance.
 */
using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;
namespace CyveRo.Mobile.Core.Models
{
    public class RightItemComparisonService : BackOfficeComparisonService<RightItem>
    {
        public override Boolean IsEqual(RightItem currentInstance, RightItem backOfficeInstance)
        {
            this.CurrentInstance = currentInstance;
            this.BackOfficeInstance = backOfficeInstance;
            // A null on either side returns false.
            if (this.BackOfficeInstance != null && this.CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.Id, this.BackOfficeInstance.Id) && (this.CurrentInstance.Visible == this.BackOfficeInstance.Visible) && (this.CurrentInstance.ReadOnly == this.BackOfficeInstance.ReadOnly);
            }
            return false;
        }
    }
}
