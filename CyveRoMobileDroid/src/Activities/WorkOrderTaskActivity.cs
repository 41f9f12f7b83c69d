/*
 * Hosts work order task editing in a portrait pager activity. The constructor pairs the edit view
 * model type with its fragment, and after the base call builds the children, the pager jumps to
 * the selected task.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.OS;
using Google.Android.Material.Tabs;
using AndroidX.ViewPager.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Binding.BindingContext;

using CyveRo.Mobile.Core.ViewModels.WorkOrders;

namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustPan)]
    public class WorkOrderTaskActivity : PagerActivity<WorkOrderTaskViewModel, WorkOrderTaskChildViewModel>
    {
        public WorkOrderTaskActivity()
        {
            FragmentTypeForViewmodelType[typeof(WorkOrderTaskEditViewModel)] = typeof(WorkOrderTaskEditFragment);
        }
        protected override int LayoutResource => Resource.Layout.activity_workordertask;
        protected override void CreateChilds()
        {
            base.CreateChilds();
            // IndexSelected is zero-based, so a value of 2 moves to the third page with a smooth
            // scroll; UpdateSelected then gets the same index.
            viewPager.SetCurrentItem(ViewModel.Parameter.IndexSelected, true);
            UpdateSelected(ViewModel.Parameter.IndexSelected);
        }
    }
}
