/*
 * Shows a work order's technicians in a bound RecyclerView. Each row's layout is picked by
 * WOTechnicianTemplateSelector, and rows can be swiped through an ItemTouchHelper.
 */
using Android;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;
using CyveRo.Mobile.Droid.Adapters;
using CyveRo.Mobile.Droid.CustomControls;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Views.Fragments;
using AndroidX.RecyclerView.Widget;

namespace CyveRo.Mobile.Droid.Activities
{
    [Register("jalsario.gmao.mobile.droid.activities.WorkOrderTechnicianFragment")]
    public class WorkOrderTechnicianFragment : MvxFragment<WorkOrderTechniciansViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // BindingInflate inflates with MvvmCross bindings to this fragment's view model; the
            // null root means no container layout parameters are applied.
            var view = this.BindingInflate(Resource.Layout.workorder_technician_fragment, null);

            var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recycler_view);
            recyclerView.ItemTemplateSelector = new WOTechnicianTemplateSelector();
            // Swipe2DismissTouchHelperCallback decides how swipes on rows are handled once the
            // helper is attached.
            var itemTouchHelper = new ItemTouchHelper(new Swipe2DismissTouchHelperCallback());
            itemTouchHelper.AttachToRecyclerView(recyclerView);

            return view;
        }
    }
}
