/*
 * Fragment for a work request's general information, built from a layout bound to its view model.
 */
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels.WorkRequests;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace CyveRo.Mobile.Droid.Activities
{
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.WorkRequestInfoFragment")]
    public class WorkRequestInfoFragment : MvxFragment<WorkRequestInfoViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated without a parent; the fragment host attaches the returned view.
            var view = this.BindingInflate(Resource.Layout.fragment_workrequest_info, null);
            return view;
        }
    }
}
