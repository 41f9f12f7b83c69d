/*
 * Compares technician records on Id, RefTechnician and Achieved after storing both instances on
 * the base, and null on either side returns false. Subclasses call this first and then read the
 * stored instances to compare fields of their own.
 */
using System.Runtime.CompilerServices;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Sal
{
    public class TechnicianComparisonService<TTechnician>: BackOfficeComparisonService<TTechnician> where TTechnician : ResourceTechnicianMobile
    {
        public override bool IsEqual(TTechnician currentInstance, TTechnician backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                var result = CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id) && CurrentInstance.RefTechnician.StringAreBackOfficeEqual(BackOfficeInstance.RefTechnician) && CurrentInstance.Achieved == BackOfficeInstance.Achieved;
                return result;
            }
            return false;
        }
    }
}
