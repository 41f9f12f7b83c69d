/*
 * Holds the drawer menu in the main view's main_container, outside the back stack. It derives
 * straight from LifeFragment, so none of the toolbar or drawer setup in BaseMainActivityFragment
 * runs.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace CyveRo.Mobile.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.main_container, AddToBackStack = false)]
    [Register("jalsario.gmao.mobile.droid.fragments.MenuFragment")]
    public class MenuFragment : LifeFragment<MenuViewModel>
    {
       
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var ignored = base.OnCreateView(inflater, container, savedInstanceState);
            // Gives the view model MainActivity's CloseDrawer; the direct cast throws if the host
            // is any other activity.
            ViewModel.CloseDrawerAction = ((Activities.MainActivity)Activity).CloseDrawer;

            return this.BindingInflate(Resource.Layout.layout_menu, null);
        }
    }
}
