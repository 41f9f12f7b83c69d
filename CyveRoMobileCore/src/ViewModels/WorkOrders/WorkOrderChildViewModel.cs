/*
 * Base class for child views of a work order screen, where each child reads the work order from a
 * shared current-editing-document service so all children see the same instance. Every property
 * change notification raised through it is followed by a request for the parent to refresh.
 * Children that modify the work report call SetSyncWanted, which recomputes the report's sync flag
 * through the parent and then asks the parent to update its own sync state.
 */
using DMA.Common.Enums;
using DMA.Common.Helpers;
using DMA.Common.ModelsAbstractClass.AbstractInterface;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using System.ComponentModel;
using System.Threading.Tasks;
using DMA.Common.ModelsAbstractClass;
using DMA.Common.Services;
using MvvmCross.Logging;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public abstract class WorkOrderChildViewModel : ChildViewModel, IWorkOrderChildViewModel
    {
        private readonly ICurrentEditingDocument currentEditingDocument;

        protected WorkOrderChildViewModel(ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument, IMvxLogProvider mvxLogProvider, INewControlService newControlService) : base(checkAuthService, mvxLogProvider, newControlService)
        {
            this.currentEditingDocument = currentEditingDocument;
        }

        /// <summary>
        /// Hides the base parent with a typed view: the getter yields null when the assigned parent
        /// is not a work order view model.
        /// </summary>
        public new Common.WorkOrders.IWorkOrderViewModel ParentViewModel { get => base.ParentViewModel as Common.WorkOrders.IWorkOrderViewModel; set => base.ParentViewModel = value; }

        public override bool Required => false;

        /// <summary>
        /// Read on every access rather than cached, so it follows whatever work order the shared
        /// service currently holds, and it may be null.
        /// </summary>
        protected virtual WorkOrder WOrder
        {
            get => this.currentEditingDocument.WorkOrder;
        }

        /// <summary>
        /// Null when either the work order or its work report is missing.
        /// </summary>
        protected WorkReport WReport
        {
            get => WOrder?.WR;
        }

        /// <summary>
        /// The parent is told to refresh only after the base notification has completed, so any
        /// change in a child propagates upward.
        /// </summary>
        public override async Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            await base.RaisePropertyChanged(changedArgs);

            this.ParentNeedUpdate();
        }

        public bool ValidateSyncWantedValue(WOSyncWantedSituation situation, bool isRequiredFieldsNok, bool? userCheckedValue) => ParentViewModel.ValidateSyncWantedValue(situation, isRequiredFieldsNok, userCheckedValue);

        /// <summary>
        /// Acts only while the parent is not started, recomputing SyncWanted from the parent's
        /// Required flag and the report's previous value. WOrder and its WR must be non-null here.
        /// </summary>
        protected void SetSyncWanted()
        {
            if (!ParentViewModel.IsStarted)
            {
                WOrder.WR.SyncWanted = ValidateSyncWantedValue(WOSyncWantedSituation.OnSetValue, ParentViewModel.Required, WOrder.WR.OldSyncWanted);

                ParentViewModel.UpdateSyncWanted();
            }
        }
    }
}
