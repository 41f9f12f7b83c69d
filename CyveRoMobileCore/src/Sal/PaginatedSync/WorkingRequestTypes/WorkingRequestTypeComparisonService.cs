/*
 * Decides whether a local working request type matches its back-office copy. Id, Code and Name
 * must match under StringHelper's back-office comparison. Both copies must also hold the same
 * number of bodies, and every local body's RefBody must appear among the back-office bodies.
 * IsEqual stores both instances in inherited properties first, because the private helpers read
 * them from there.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using System.Linq;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.WorkingRequestTypes
{
    public class WorkingRequestTypeComparisonService : BackOfficeComparisonService<BackOfficeWorkingRequestType>
    {
        #region Public Methods

        public override bool IsEqual(BackOfficeWorkingRequestType currentInstance, BackOfficeWorkingRequestType backOfficeInstance)
        {
            // The helpers take no parameters, so they depend on these two assignments happening
            // first.
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // A null on either side gives false, even when both are null.
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return BaseIsBackOfficeEqual() &&
                       BodiesAreBackOfficeEqual();
            }
            return false;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Declared with new, so this class's own check is used here in place of the base class's
        /// member of the same name.
        /// </summary>
        private new bool BaseIsBackOfficeEqual() => StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id) &&
                                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.Code, BackOfficeInstance.Code) &&
                                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.Name, BackOfficeInstance.Name);

        private bool BodiesAreBackOfficeEqual()
        {
            var currentBodysCount = CurrentInstance.Bodies?.Count() ?? 0;
            var backOfficeBodysCount = BackOfficeInstance.Bodies?.Count() ?? 0;

            // Order is ignored: local RefBody values {1,2} against back-office {2,1} give true.
            // Null or empty body lists on both sides count as 0 and also give true.
            return currentBodysCount == backOfficeBodysCount && (currentBodysCount == 0 ||
                    CurrentInstance.Bodies.All(originalBody => BackOfficeInstance.Bodies.FirstOrDefault(x => x.RefBody == originalBody.RefBody) != null));
        }
        #endregion
    }
}
