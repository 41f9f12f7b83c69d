/*
 * Shows a work request's recipients in a recycler view that chooses item templates and supports
 * swipe-to-dismiss, all within a layout bound to the view model.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using CyveRo.Mobile.Core.ViewModels.WorkRequests;
using CyveRo.Mobile.Droid.Adapters;
using CyveRo.Mobile.Droid.CustomControls;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace CyveRo.Mobile.Droid.Activities
{
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.WorkRequestRecipientsFragment")]
    public class WorkRequestRecipientsFragment : MvxFragment<WorkRequestRecipientsViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_workrequest_recipient, null);

            // The recycler is looked up in the freshly inflated view, because the fragment's View
            // is not set until this method returns.
            var recyclerView = view.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.recipients_recycler_view);
            recyclerView.ItemTemplateSelector = new WReqRecipientTemplateSelector();

            // The ItemTouchHelper needs the recycler, so it is attached only after inflation and
            // lookup.
            var helperSwipeDelete = new ItemTouchHelper(new Swipe2DismissTouchHelperCallback());
            helperSwipeDelete.AttachToRecyclerView(recyclerView);

            return view;
        }
    }
}
