/*
 * Shows a work order's parts in a recycler view with per-item templates and swipe-to-dismiss. It
 * also scrolls that list on request from the view model: a binding feeds the view model's scroll
 * interaction into ScrollToInteraction, whose setter moves the event handler from the old
 * interaction to the new one. subscribeCount keeps at most one handler attached, and OnDestroyView
 * removes it.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;
using CyveRo.Mobile.Droid.Adapters;
using CyveRo.Mobile.Droid.CustomControls;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Droid.Activities
{
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.WorkOrderPartsFragment")]
    public class WorkOrderPartsFragment : MvxFragment<WorkOrderPartsViewModel>
    {
        private IMvxInteraction<int> scrollInteraction;
        /// <summary>
        /// Stays 0 or 1: SubscribeInteraction only adds a handler while it is below 1, and
        /// UnsubscribeInteraction counts it back down to 0.
        /// </summary>
        private int subscribeCount = 0;
        public IMvxInteraction<int> ScrollToInteraction
        {
            get { return scrollInteraction; }
            // Detaching from the old interaction first stops it calling into this fragment.
            // Setting the same instance again ends with count 1, and setting null leaves count 0.
            set
            {
                UnsubscribeInteraction();
                scrollInteraction = value;
                SubscribeInteraction();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_workorder_part, null);

            var recyclerView = view.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.part_recycler_view);
            // Swipe handling is attached to the recycler found in the inflated view, since the
            // fragment's View is not set until this method returns.
            recyclerView.ItemTemplateSelector = new WOPartTemplateSelector();

            var helperSwipeDelete = new ItemTouchHelper(new Swipe2DismissTouchHelperCallback());
            helperSwipeDelete.AttachToRecyclerView(recyclerView);

            // Binds this fragment's ScrollToInteraction to the view model property of the same
            // name, which runs the setter above.
            this.AddBindings(this, "ScrollToInteraction ScrollToInteraction");

            return view;
        }

        /// <summary>
        /// Detaching here keeps scroll requests from reaching a fragment whose view is gone; a
        /// later OnCreateView binds again and resubscribes.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            UnsubscribeInteraction();
        }

        /// <summary>
        /// The event value is the adapter position, so a value of 3 scrolls to the fourth item.
        /// </summary>
        void OnInteractionRequested(object sender, MvxValueEventArgs<int> eventArgs)
        {
            var recyclerView = this.View.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.part_recycler_view);
            recyclerView.ScrollToPosition(eventArgs.Value);
        }

        private void SubscribeInteraction()
        {
            if (subscribeCount < 1 && scrollInteraction != null)
            {
                scrollInteraction.Requested += OnInteractionRequested;
                subscribeCount++;
            }
        }

        private void UnsubscribeInteraction()
        {
            if (scrollInteraction != null)
            {
                while (subscribeCount > 0)
                {
                    scrollInteraction.Requested -= OnInteractionRequested;
                    subscribeCount--;
                }
            }
        }
    }
}
