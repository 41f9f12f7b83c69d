/*
 * Shows the home screen in the main view's content frame without adding it to the back stack; with
 * DrawerEnabled true, the base class builds the app bar menu and enables the drawer.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace CyveRo.Mobile.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = false)]
    [Register("jalsario.gmao.mobile.droid.fragments.HomeFragment")]
    public class HomeFragment : BaseMainActivityFragment<HomeViewModel>
    {
        protected override bool DrawerEnabled => true;
        protected override int ResourceLayout => Resource.Layout.fragment_home;
    }
}
