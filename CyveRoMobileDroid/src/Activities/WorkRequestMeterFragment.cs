/*
 * Fragment for a work request's meters, inflated from a layout bound to its view model.
 */
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels.WorkRequests;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace CyveRo.Mobile.Droid.Activities
{
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.WorkRequestMeterFragment")]
    public class WorkRequestMeterFragment : MvxFragment<WorkRequestMetersViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call runs first, but its returned view is not used.
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_workrequest_meter, null);
            return view;
        }
    }
}
