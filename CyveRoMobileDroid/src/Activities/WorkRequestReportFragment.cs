/*
 * Fragment for a work request's report, presented through a layout bound to its view model.
 */
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels.WorkRequests;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace CyveRo.Mobile.Droid.Activities
{
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.WorkRequestReportFragment")]
    public class WorkRequestReportFragment : MvxFragment<WorkRequestReportViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // BindingInflate links the layout's bindings to this fragment's view model while
            // inflating.
            var view = this.BindingInflate(Resource.Layout.fragment_workrequest_report, null);
            return view;
        }
    }
}
