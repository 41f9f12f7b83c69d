/*
 * Fragment showing a work order's general information through a layout bound to its view model.
 */
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace CyveRo.Mobile.Droid.Activities
{
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.WorkOrderInfoFragment")]
    public class WorkOrderInfoFragment : MvxFragment<WorkOrderInfoViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Passing null as the parent leaves attaching the view to the fragment host.
            var view = this.BindingInflate(Resource.Layout.fragment_workorder_info, null);
            return view;
        }
    }
}
