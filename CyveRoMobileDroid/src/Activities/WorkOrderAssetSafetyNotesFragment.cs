/*
 * Fragment for a work order's asset safety notes: it inflates its layout with MvvmCross bindings
 * against the fragment's view model and returns that view.
 */
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace CyveRo.Mobile.Droid.Activities
{
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.WorkOrderAssetSafetyNotesFragment")]
    public class WorkOrderAssetSafetyNotesFragment : MvxFragment<WorkOrderAssetSafetyNotesViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated with no parent, so the fragment host attaches the returned view.
            var view = this.BindingInflate(Resource.Layout.fragment_workorderasnote, null);
            return view;
        }
    }
}
