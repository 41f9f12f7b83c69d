/*
 * Hosts a work order as a portrait activity made of child fragments. The constructor pairs each of
 * six child view model types with the fragment class that displays it.
 */
using Android.App;

using Android.Content.PM;
using Android.Views;

using CyveRo.Mobile.Core.ViewModels.AppWorkOrders;
using Android.OS;

namespace CyveRo.Mobile.Droid.Activities
{
    /// <summary>
    /// AdjustPan pans the window up when the soft keyboard opens instead of resizing it, so the
    /// focused field stays visible.
    /// </summary>
    [Activity(Label = "",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustPan)]
    public class AppWorkOrderActivity : ParentActivity<AppWorkOrderViewModel, IAppWorkOrderChildViewModel>
    {
        public AppWorkOrderActivity()
        {
            // The pairings are set in the constructor, before any lifecycle call such as OnCreate.
            FragmentTypeForViewmodelType[typeof(AppWorkOrderInfoViewModel)] = typeof(AppWorkOrderInfoFragment);
            FragmentTypeForViewmodelType[typeof(AppWorkOrderPartViewModel)] = typeof(AppWorkOrderPartFragment);
            FragmentTypeForViewmodelType[typeof(AppWorkOrderTechniciansViewModel)] = typeof(AppWorkOrderTechnicianFragment);
            FragmentTypeForViewmodelType[typeof(AppWorkOrderFileViewModel)] = typeof(AppWorkOrderFileFragment);
            FragmentTypeForViewmodelType[typeof(AppWorkOrderDowntimeViewModel)] = typeof(AppWorkOrderDowntimeFragment);
            FragmentTypeForViewmodelType[typeof(AppWorkOrderReportViewModel)] = typeof(AppWorkOrderReportFragment);
        }
        protected override int LayoutResource => Resource.Layout.activity_appworkorder;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }

    }
}
