/*
 * Base for the child pages of the work-order advanced filter. None of these pages is marked
 * required, and every change notification raised through the async RaisePropertyChanged is
 * followed by a call to ParentNeedUpdate.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Logging;
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrderAdvancedFilter
{
    public abstract class WorkOrderAdvancedFilterChildViewModel : ChildViewModel, IWorkOrderAdvancedFilterChildViewModel
    {
        protected WorkOrderAdvancedFilterChildViewModel(ICheckAuthService checkAuthService, IMvxLogProvider mvxLogProvider, INewControlService newControlService) 
            : base(checkAuthService, mvxLogProvider, newControlService)
        {
        }

        public override bool Required => false;

        public override async Task RaisePropertyChanged(System.ComponentModel.PropertyChangedEventArgs changedArgs)
        {
            // The base notification is awaited first, so ParentNeedUpdate runs only after this
            // change has been raised.
            await base.RaisePropertyChanged(changedArgs);
            ParentNeedUpdate();
        }

    }
}
