/*
 * Fragment for a work order's diagnosis view; it asks for the soft keyboard to be shown, then
 * inflates its bound layout.
 */
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace CyveRo.Mobile.Droid.Activities
{
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.WorkOrderDiagnosisFragment")]
    public class WorkOrderDiagnosisFragment : MvxFragment<WorkOrderDiagnosisesViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The mode is set on the host activity's window, so it stays in force for that window
            // after this fragment is created; the call is skipped when the window is null.
            if (this.Activity.Window != null)
                this.Activity.Window.SetSoftInputMode(SoftInput.StateVisible);

            var view = this.BindingInflate(Resource.Layout.fragment_workorder_diagnosis, null);
            return view;
        }
    }
}
