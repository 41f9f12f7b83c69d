/*
 * Hosts a work order view model and its child views in a portrait activity. Its constructor fills
 * the inherited FragmentTypeForViewmodelType table, pairing each child view model type with the
 * fragment class that displays it. It also supplies the layout resource for the activity.
 */
using Android.App;
using Android.Content.PM;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;
using Android.Views;

namespace CyveRo.Mobile.Droid.Activities
{
    /// <summary>
    /// Portrait only, no title label, and the soft keyboard stays hidden when the window takes
    /// focus.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    public class MvxWOActivity : ParentActivity<WorkOrderViewModel, IWorkOrderChildViewModel>
    {
        /// <summary>
        /// Twelve pairs are registered here, and each key is a different view model type; a child
        /// view model type left out of this table has no fragment paired with it in this activity.
        /// </summary>
        public MvxWOActivity()
        {
            this.FragmentTypeForViewmodelType[typeof(WorkOrderInfoViewModel)] = typeof(WorkOrderInfoFragment);
            this.FragmentTypeForViewmodelType[typeof(WorkOrderSimpleTasksViewModel)] = typeof(WorkOrderSimpleTaskFragment);
            this.FragmentTypeForViewmodelType[typeof(WorkOrderTasksViewModel)] = typeof(WorkOrderTaskFragment);
            this.FragmentTypeForViewmodelType[typeof(WorkOrderFilesViewModel)] = typeof(WorkOrderFilesFragment);
            this.FragmentTypeForViewmodelType[typeof(WorkOrderRelatedFilesViewModel)] = typeof(WorkOrderRelatedFilesFragment);
            this.FragmentTypeForViewmodelType[typeof(WorkOrderMetersViewModel)] = typeof(WorkOrderMetersFragment);
            this.FragmentTypeForViewmodelType[typeof(WorkOrderPartsViewModel)] = typeof(WorkOrderPartsFragment);
            this.FragmentTypeForViewmodelType[typeof(WorkOrderTechniciansViewModel)] = typeof(WorkOrderTechnicianFragment);
            this.FragmentTypeForViewmodelType[typeof(WorkOrderSignViewModel)] = typeof(WorkOrderSignFragment);
            this.FragmentTypeForViewmodelType[typeof(WorkOrderDowntimeViewModel)] = typeof(WorkOrderDowntimeFragment);
            this.FragmentTypeForViewmodelType[typeof(WorkOrderReportViewModel)] =  typeof(WorkOrderReportFragment);
            this.FragmentTypeForViewmodelType[typeof(WorkOrderAssetSafetyNotesViewModel)] =  typeof(WorkOrderAssetSafetyNotesFragment);
        }

        protected override int LayoutResource
        {
            get { return Resource.Layout.activity_mvx_wo; }
        }
    }
}
