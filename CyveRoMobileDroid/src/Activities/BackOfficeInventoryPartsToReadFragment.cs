/*
 * Fragment for the inventory parts still to read; on view creation it inflates a layout and binds
 * it to BackOfficeInventoryPartsToReadViewModel.
 */
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels.BackOfficeInventories;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace CyveRo.Mobile.Droid.Activities
{
    /// <summary>
    /// Fixes the Java class name Android uses to find and recreate this fragment.
    /// </summary>
    [Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.BackOfficeInventoryPartsToReadFragment")]
    public class BackOfficeInventoryPartsToReadFragment : MvxFragment<BackOfficeInventoryPartsToReadViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view returned by the base call is discarded; only the binding-inflated view is
            // returned.
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_backofficeinventory_parts_read, null);

            return view;
        }
    }
}
