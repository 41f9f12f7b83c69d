/*
 * Fragment for a work request's detail view; it asks for the soft keyboard to be shown, then
 * inflates its bound layout.
 */
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels.WorkRequests;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace CyveRo.Mobile.Droid.Activities
{
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.WorkRequestDetailFragment")]
    public class WorkRequestDetailFragment : MvxFragment<WorkRequestDetailViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The soft input mode is set on the whole host window and stays after this fragment is
            // created; the call is skipped when the window is null.
            if(this.Activity.Window != null)
                this.Activity.Window.SetSoftInputMode(SoftInput.StateVisible);

            var view = this.BindingInflate(Resource.Layout.fragment_workrequest_detail, null);
            return view;
        }
    }
}
