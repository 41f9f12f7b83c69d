/*
 * Copies every stored QuickAction field from a source instance onto a target, the counterpart of
 * QuickActionComparisonService, which checks the same eleven fields. Both instances are recorded
 * in the inherited SourceInstance and TargetInstance properties before anything is copied.
 */
using System;
using CyveRo.Mobile.Core.Sal;
namespace CyveRo.Mobile.Core.Models
{
    public class QuickActionSyncService : SyncService<QuickAction>
    {
        public override Boolean SyncBaseProperties(QuickAction sourceInstance, QuickAction targetInstance)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;
            // With a null source nothing is copied and false is returned; otherwise the target
            // must be non-null, since it is written to without a check.
            if (this.SourceInstance != null)
            {
                this.TargetInstance.ActionOrigin = this.SourceInstance.ActionOrigin;
                this.TargetInstance.Id = this.SourceInstance.Id;
                this.TargetInstance.Label = this.SourceInstance.Label;
                this.TargetInstance.Order = this.SourceInstance.Order;
                this.TargetInstance.ReadOnlyPredicateFlat = this.SourceInstance.ReadOnlyPredicateFlat;
                this.TargetInstance.ReadOnlyArgumentsFlat = this.SourceInstance.ReadOnlyArgumentsFlat;
                this.TargetInstance.VisiblePredicateFlat = this.SourceInstance.VisiblePredicateFlat;
                this.TargetInstance.VisibleArgumentsFlat = this.SourceInstance.VisibleArgumentsFlat;
                this.TargetInstance.ReadOnly = this.SourceInstance.ReadOnly;
                this.TargetInstance.Screen = this.SourceInstance.Screen;
                this.TargetInstance.Visible = this.SourceInstance.Visible;
                return true;
            }
            return false;
        }
    }
}
