/*
 * Supplies the fragment that edits one work order task, inflating its layout with bindings to the
 * edit view model. The task activity maps that view model to this class.
 */
using Android.OS;
using Android.Views;

using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;

namespace CyveRo.Mobile.Droid.Activities
{

    [Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.WorkOrderTaskEditFragment")]
    public class WorkOrderTaskEditFragment : MvxFragment<WorkOrderTaskEditViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.fragment_workordertaskedit, null);
        }
    }
}
