/*
 * Shows the user connection screen in the main view's content frame without adding it to the back
 * stack. The drawer is off, and the fragment has its own login app bar menu. The menu items run
 * the view model's commands for the back-office choice, the network details and the logs.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels;
using CyveRo.Mobile.Droid.Activities;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace CyveRo.Mobile.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = false)]
    [Register("jalsario.gmao.mobile.droid.fragments.UserConnectionFragment")]
    public class UserConnectionFragment : BaseMainActivityFragment<UserConnectionViewModel>
    {
        protected override bool DrawerEnabled => false;
        protected override int ResourceLayout => Resource.Layout.fragment_userconnection;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // DrawerEnabled is false, so the base OnCreate does not request an options menu;
            // without this line the login menu would never be built.
            HasOptionsMenu = true;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The base call does not clear the menu when the drawer is off, so app_bar_login is
            // the only menu added here.
            inflater.Inflate(Resource.Menu.app_bar_login, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Each handled item returns true to mark it as handled; any other id goes to the
                // base implementation.
                case Resource.Id.backofficechoice:
                    ViewModel.ShowBackOfficeChoiceCommand.Execute();
                    return true;
                case Resource.Id.networkDebug:
                    ViewModel.ShowAboutNetworkCommand.Execute();
                    return true;
                case Resource.Id.logs:
                    ViewModel.ShowLogsCommand.Execute();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
