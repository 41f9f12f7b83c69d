/*
 * Child view model of an app work order that can validate a sync-wanted value for a given
 * situation.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Core.ViewModels.AppWorkOrders
{
    public interface IAppWorkOrderChildViewModel : IChildViewModel
    {
        bool ValidateSyncWantedValue(WOSyncWantedSituation situation, bool isRequiredFieldsNok, bool? userCheckedValue);
    }
}
