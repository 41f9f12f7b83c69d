/*
 * Fragment for a work order's downtime view; it returns its layout inflated with MvvmCross
 * bindings to its view model.
 */
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace CyveRo.Mobile.Droid.Activities
{
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.WorkOrderDowntimeFragment")]
    public class WorkOrderDowntimeFragment : MvxFragment<WorkOrderDowntimeViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // base.OnCreateView runs first, but the view it returns is discarded; only the bound
            // inflation below becomes the fragment's view.
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_workorder_downtime, null);
            return view;
        }
    }
}
