/*
 * Extends the technician comparison with due and real intervention times, so a match also needs
 * both times to be equal.
 */
using System.Runtime.CompilerServices;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Sal
{
    public class BackOfficeResourceTechnicianComparisonService : TechnicianComparisonService<BackOfficeResourceTechnicianMobile>
    {
        public override bool IsEqual(BackOfficeResourceTechnicianMobile currentInstance, BackOfficeResourceTechnicianMobile backOfficeInstance)
        {
            // Reading CurrentInstance relies on base.IsEqual having stored the arguments. Null
            // input is safe from a crash here because the base then returns false and && stops.
            return base.IsEqual(currentInstance,backOfficeInstance) &&
                   CurrentInstance.DueInterventionTime == BackOfficeInstance.DueInterventionTime &&
                   CurrentInstance.RealInterventionTime == BackOfficeInstance.RealInterventionTime;
        }
    }
}
