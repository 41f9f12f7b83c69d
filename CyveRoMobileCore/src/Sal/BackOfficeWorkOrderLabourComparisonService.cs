/*
 * Extends the shared labour comparison with the due and real intervention times used by
 * back-office work order labour.
 */
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class BackOfficeWorkOrderLabourComparisonService : LabourComparisonService<BackOfficeWorkOrderLabourMobile>
    {
        public BackOfficeWorkOrderLabourComparisonService()
        {
        }

        public override bool IsEqual(BackOfficeWorkOrderLabourMobile currentInstance, BackOfficeWorkOrderLabourMobile backOfficeInstance)
        {
            // The base call runs first: it assigns CurrentInstance and BackOfficeInstance and
            // returns false on null. Short-circuiting therefore means the two time checks only
            // read non-null instances.
            return base.IsEqual(currentInstance, backOfficeInstance) &&
                    CurrentInstance.DueInterventionTime == BackOfficeInstance.DueInterventionTime &&
                    CurrentInstance.RealInterventionTime == BackOfficeInstance.RealInterventionTime;

        }
    }
}
