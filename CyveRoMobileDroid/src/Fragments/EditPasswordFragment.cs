/*
 * Shows the password editing screen in the main view's content frame and adds it to the back
 * stack, with the drawer off and no options menu of its own.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace CyveRo.Mobile.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true)]
    [Register("jalsario.gmao.mobile.droid.fragments.EditPasswordFragment")]
    public class EditPasswordFragment : BaseMainActivityFragment<EditPasswordViewModel>
    {
        protected override bool DrawerEnabled => false;
        protected override int ResourceLayout => Resource.Layout.fragment_editpassword;
    }
}
