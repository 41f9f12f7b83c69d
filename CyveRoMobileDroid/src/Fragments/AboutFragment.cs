/*
 * Shows the about screen in the main view's content frame and adds it to the back stack, so Back
 * returns to the previous screen; the drawer is turned off.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace CyveRo.Mobile.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true)]
    [Register("jalsario.gmao.mobile.droid.fragments.AboutFragment")]
    public class AboutFragment : BaseMainActivityFragment<AboutViewModel>
    {
        protected override bool DrawerEnabled => false;
        protected override int ResourceLayout => Resource.Layout.fragment_about;
    }
}
