/*
 * Decides whether a locally held QuickAction still matches its back-office copy by comparing the
 * same eleven fields QuickActionSyncService copies. Both arguments are first stored in the
 * inherited CurrentInstance and BackOfficeInstance properties and then compared field by field.
 */
using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;
namespace CyveRo.Mobile.Core.Models
{
    public class QuickActionComparisonService : BackOfficeComparisonService<QuickAction>
    {
        public override Boolean IsEqual(QuickAction currentInstance, QuickAction backOfficeInstance)
        {
            this.CurrentInstance = currentInstance;
            this.BackOfficeInstance = backOfficeInstance;
            // A null on either side counts as no match, so false is returned instead of a field
            // being read from null.
            if (this.BackOfficeInstance != null && this.CurrentInstance != null)
            {
                // String fields go through StringHelper.StringAreBackOfficeEqual and the rest
                // through ==; the && chain stops at the first field that differs.
                return (this.CurrentInstance.ActionOrigin == this.BackOfficeInstance.ActionOrigin) && (StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.Id, this.BackOfficeInstance.Id)) && (StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.Label, this.BackOfficeInstance.Label)) && (this.CurrentInstance.Order == this.BackOfficeInstance.Order) && (StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.ReadOnlyPredicateFlat, this.BackOfficeInstance.ReadOnlyPredicateFlat)) && (StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.ReadOnlyArgumentsFlat, this.BackOfficeInstance.ReadOnlyArgumentsFlat)) && (StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.VisiblePredicateFlat, this.BackOfficeInstance.VisiblePredicateFlat)) && (StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.VisibleArgumentsFlat, this.BackOfficeInstance.VisibleArgumentsFlat)) && (this.CurrentInstance.ReadOnly == this.BackOfficeInstance.ReadOnly) && (this.CurrentInstance.Screen == this.BackOfficeInstance.Screen) && (this.CurrentInstance.Visible == this.BackOfficeInstance.Visible);
            }
            return false;
        }
    }
}
