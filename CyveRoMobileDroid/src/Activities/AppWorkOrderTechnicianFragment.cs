/*
 * Shows the technicians on a work order in a recycler list. It inflates the bound layout, sets how
 * each row picks its item template and attaches swipe gesture handling to the list before
 * returning the view.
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
using MvvmCross.Commands;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using Xamarin.Essentials;

namespace CyveRo.Mobile.Droid.Activities
{
    [Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.AppWorkOrderTechnicianFragment")]
    public class AppWorkOrderTechnicianFragment : MvxFragment<AppWorkOrderTechniciansViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = this.BindingInflate(Resource.Layout.fragment_appworkorder_techniciens, null);
            var recyclerView = view.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.recycler_view);
            // WOTechnicianTemplateSelector chooses the item layout for each row of the bound list.
            recyclerView.ItemTemplateSelector = new WOTechnicianTemplateSelector();
            // ItemTouchHelper passes swipe and drag gestures on the rows to the callback, and it
            // only acts once it is attached to this recycler view.
            var helper = new ItemTouchHelper(new Swipe2DismissTouchHelperCallback());
            helper.AttachToRecyclerView(recyclerView);
            return view;
        }

        
    }
}
