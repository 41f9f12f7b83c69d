/*
 * Parent work-order view model that adds started and required state, sync-wanted update and
 * validation, and an asynchronous body-change notification.
 */
using CyveRo.Mobile.Core.Helpers;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.Common.WorkOrders
{
    public interface IWorkOrderViewModel : IParentViewModel
    {
        bool IsStarted { get; }
        bool Required { get; }

        void UpdateSyncWanted();
        bool ValidateSyncWantedValue(WOSyncWantedSituation situation, bool isRequiredFieldsNok, bool? userCheckedValue);
        Task RaiseBodyChange();
    }
}
