/*
 * Fragment for the inventory parts already read; on view creation it inflates its layout with
 * MvvmCross binding, bound to BackOfficeInventoryPartsReadViewModel.
 */
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels.BackOfficeInventories;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
namespace CyveRo.Mobile.Droid.Activities
{
    [Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.BackOfficeInventoryPartsReadFragment")]
    public class BackOfficeInventoryPartsReadFragment : MvxFragment<BackOfficeInventoryPartsReadViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // No root view is passed, so the layout's top-level layout attributes are not turned
            // into layout parameters here.
            var view = this.BindingInflate(Resource.Layout.fragment_backofficeinventory_parts_read, null);

            return view;
        }
    }
}
