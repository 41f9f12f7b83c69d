/*
 * Base class for child view models of a work order screen: each child finds its work order in the
 * shared editing document by WorkOrderId and reports to a parent that implements
 * IWorkOrderViewModel. Every property change is passed to the base notification first and then to
 * ParentNeedUpdate. Sync validation and the started and required state all come from the parent,
 * so the parent must be set before those members are used.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

using MvvmCross.Logging;
using MvvmCross.ViewModels;

using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.DL;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Common.WorkOrders;


namespace CyveRo.Mobile.Core.ViewModels.AppWorkOrders
{
    public interface IAppWorkOrderChildViewModel : IChildViewModel
    {

    }

    
    public abstract class AppWorkOrderChildViewModel : ChildViewModel, IAppWorkOrderChildViewModel
    {
        #region constructor

        protected AppWorkOrderChildViewModel(
            ICheckAuthService checkAuthService,
            ICurrentEditingDocument currentEditingDocument,
            IMvxLogProvider mvxLogProvider,
            INewControlService newControlService)
            : base(checkAuthService, mvxLogProvider, newControlService)
        {
            CurrentEditingDocument = currentEditingDocument;
        }

        #endregion

        public new IWorkOrderViewModel ParentViewModel
        {
            // Returns null when the base parent is not an IWorkOrderViewModel.
            get { return base.ParentViewModel as IWorkOrderViewModel; }
            set { base.ParentViewModel = value; }
        }

        public string WorkOrderId { get; set; }

        public override async Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            await base.RaisePropertyChanged(changedArgs);
            // Runs after the base notification has finished, for every property change.
            ParentNeedUpdate();
        }

        #region protected member(s) & propertie(s)

        protected ICurrentEditingDocument CurrentEditingDocument { get; set; }
        protected AppWorkOrder WOrder
        {
            // Looked up again on each access, so WorkOrderId must already be set to an id present
            // in AppWorkOrders.
            get { return CurrentEditingDocument.AppWorkOrders[WorkOrderId]; }
        }

        public bool ValidateSyncWantedValue(WOSyncWantedSituation situation, bool isRequiredFieldsNok, bool? userCheckedValue)
        {
            return ParentViewModel.ValidateSyncWantedValue(situation, isRequiredFieldsNok, userCheckedValue);
        }

        protected void SetSyncWanted()
        {
            // Once the parent reports that it has started, the sync flag is left as it is.
            if (!ParentViewModel.IsStarted)
            {
                // The previous SyncWanted is passed as the user-checked value, and the parent's
                // Required flag as the required-fields flag.
                WOrder.SyncWanted = ValidateSyncWantedValue(WOSyncWantedSituation.OnSetValue, ParentViewModel.Required, WOrder.OldSyncWanted);
                ParentViewModel.UpdateSyncWanted();
            }
        }

        #endregion
    }
}
