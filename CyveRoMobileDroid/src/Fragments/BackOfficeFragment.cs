/*
 * Shows the back-office screen in the main view's content frame and adds it to the back stack. The
 * drawer is off, and the app bar has a logs menu whose item runs the view model's ShowLogsCommand.
 */
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android.Runtime;

namespace CyveRo.Mobile.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true)]
    [Register("jalsario.gmao.mobile.droid.fragments.BackOfficeFragment")]
    public class BackOfficeFragment : BaseMainActivityFragment<BackOfficeViewModel>
    {
        protected override bool DrawerEnabled => false;

        protected override int ResourceLayout => Resource.Layout.fragment_backOffice;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // This is needed here because the base OnCreate requests an options menu only when
            // DrawerEnabled is true.
            HasOptionsMenu = true;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // With the drawer off, the base call neither clears the menu nor inflates app_bar, so
            // app_bar_logs is the only menu this fragment adds.
            inflater.Inflate(Resource.Menu.app_bar_logs, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Returning true marks the logs item as handled; any other id goes to the base
                // implementation.
                case Resource.Id.logs:
                    ViewModel.ShowLogsCommand.Execute();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
