/*
 * Decides whether a local BackOfficeUnit matches its back-office copy on Id, Code and Name, the
 * fields UnitSyncService copies, each compared with StringHelper.StringAreBackOfficeEqual.
 */
using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;
namespace CyveRo.Mobile.Core.Models
{
    public class UnitComparisonService : BackOfficeComparisonService<BackOfficeUnit>
    {
        public override Boolean IsEqual(BackOfficeUnit currentInstance, BackOfficeUnit backOfficeInstance)
        {
            this.CurrentInstance = currentInstance;
            this.BackOfficeInstance = backOfficeInstance;
            // Both inputs were saved to the inherited CurrentInstance and BackOfficeInstance; a
            // null on either side returns false, otherwise the chain stops at the first differing
            // field.
            if (this.BackOfficeInstance != null && this.CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.Id, this.BackOfficeInstance.Id) &&
                    StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.Code, this.BackOfficeInstance.Code) &&
                    StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.Name, this.BackOfficeInstance.Name);
            }
            return false;
        }
    }
}
