/*
 * Fragment showing a work order's files by inflating its bound layout against its view model.
 */
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace CyveRo.Mobile.Droid.Activities
{
    /// <summary>
    /// Register fixes the Java class name under which Android sees this fragment.
    /// </summary>
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.WorkOrderFilesFragment")]
    public class WorkOrderFilesFragment : MvxFragment<WorkOrderFilesViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_workorder_files, null);
            return view;
        }
    }
}
