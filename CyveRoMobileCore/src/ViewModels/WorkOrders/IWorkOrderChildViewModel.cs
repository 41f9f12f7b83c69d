/*
 * MvvmCross child view model contract adding one sync-wanted validation check.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public interface IWorkOrderChildViewModel : IChildViewModel, IMvxViewModel
    {
        /// <summary>
        /// Implementations must also handle a null userCheckedValue.
        /// </summary>
        bool ValidateSyncWantedValue(WOSyncWantedSituation situation, bool isRequiredFieldsNok, bool? userCheckedValue);
    }
}
