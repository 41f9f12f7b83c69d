/*
 * Fragment listing a work request's work orders through a layout bound to its view model.
 */
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels.WorkRequests;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace CyveRo.Mobile.Droid.Activities
{
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.WorkRequestWorkOrdersFragment")]
    public class WorkRequestWorkOrdersFragment : MvxFragment<WorkRequestWorkOrdersViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // A null parent leaves attaching the view to the fragment host.
            var view = this.BindingInflate(Resource.Layout.fragment_workrequest_wos, null);
            return view;
        }
    }
}
