/*
 * Decides whether a local work technology matches its back-office copy by Id, Value and
 * IsAuthorized.
 */
using DMA.Common.Interfaces;
using DMA.Common.ModelsAbstractClass;
using DMA.Common.UtilsAbstractClass;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;

namespace CyveRo.Mobile.Core.Models
{
    #region SYNC TECHNOLOGY SERVICE
    public class WorkTechnoComparisonService : BackOfficeComparisonService<WorkTechno>
    {
        /// <summary>
        /// Stores both instances first, and either one being null returns false. Otherwise Id and
        /// Value must match under StringAreBackOfficeEqual and IsAuthorized must be identical, so a
        /// change in authorization alone marks the item as different.
        /// </summary>
        public override bool IsEqual(WorkTechno currentInstance, WorkTechno backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id)
                    && StringHelper.StringAreBackOfficeEqual(CurrentInstance.Value, BackOfficeInstance.Value)
                    && (CurrentInstance.IsAuthorized == BackOfficeInstance.IsAuthorized);
            }
            return false;
        }
    }
    #endregion
}
