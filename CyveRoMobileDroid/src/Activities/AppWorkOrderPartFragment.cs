/*
 * Shows a work order's parts in a recycler list with swipe handling, and scrolls the list when the
 * view model raises a scroll request. The view model's ScrollToInteraction is bound onto this
 * fragment's property. Its setter moves the event subscription from the old interaction to the new
 * one, and OnDestroyView drops the subscription so no request reaches a destroyed view.
 */
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.AppWorkOrders;
using CyveRo.Mobile.Droid.Adapters;
using CyveRo.Mobile.Droid.CustomControls;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using Xamarin.Essentials;

namespace CyveRo.Mobile.Droid.Activities
{
    [Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.AppWorkOrderPartFragment")]
    public class AppWorkOrderPartFragment : MvxFragment<AppWorkOrderPartViewModel>
    {
        private IMvxInteraction<int> scrollInteraction;
        /// <summary>
        /// Counts how many times OnInteractionRequested is attached to scrollInteraction;
        /// SubscribeInteraction keeps this at 0 or 1.
        /// </summary>
        private int subscribeCount;

        public IMvxInteraction<int> ScrollToInteraction
        {
            get { return scrollInteraction; }
            // Unsubscribing before the field is replaced detaches the handler from the old
            // interaction. Setting the same interaction twice takes the count from 1 to 0 and back
            // to 1, so the handler never runs twice for one request.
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
            View view = this.BindingInflate(Resource.Layout.fragment_appworkorder_part, null);
            var recyclerView = view.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.recycler_view);
            recyclerView.ItemTemplateSelector = new WOPartTemplateSelector();
            var helper = new ItemTouchHelper(new Swipe2DismissTouchHelperCallback());
            helper.AttachToRecyclerView(recyclerView);
            // Binds this fragment's ScrollToInteraction to the view model's property of the same
            // name, which runs the setter above.
            this.AddBindings(this, "ScrollToInteraction ScrollToInteraction");
            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            UnsubscribeInteraction();
        }

        private void OnInteractionRequested(object sender, MvxValueEventArgs<int> eventArgs)
        {
            // The event value is an adapter position; a value of 4 scrolls until the fifth row is
            // visible.
            RecyclerView recyclerView = this.View.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.recycler_view);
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
                // Loops until the count reaches 0, removing the handler once for each recorded
                // subscription.
                while (subscribeCount > 0)
                {
                    scrollInteraction.Requested -= OnInteractionRequested;
                    subscribeCount--;
                }
            }
        }
    }
}
