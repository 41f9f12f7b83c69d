/*
 * Shows sync information in the main view's content frame and adds it to the back stack. The
 * drawer is off, and the app bar has a logs-only menu whose item runs the view model's
 * ShowLogsCommand.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels;
using CyveRo.Mobile.Droid.Activities;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace CyveRo.Mobile.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true)]
    [Register("jalsario.gmao.mobile.droid.fragments.SyncInfoFragment")]
    public class SyncInfoFragment : BaseMainActivityFragment<SyncInfoViewModel>
    {
        protected override bool DrawerEnabled => false;
        protected override int ResourceLayout => Resource.Layout.fragment_syncinfo;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // This is needed because the base requests an options menu only when the drawer is
            // enabled.
            HasOptionsMenu = true;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.app_bar_logs_only, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call already inflates the layout and sets its toolbar, with the logo, as
            // the action bar. That view is then dropped, the layout is inflated a second time, and
            // its toolbar becomes the action bar; this code sets no logo on it.
            var ignored = base.OnCreateView(inflater, container, savedInstanceState);

            var root = this.BindingInflate(ResourceLayout, null);
            (Activity as MainActivity).SetSupportActionBar(root.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar));

            return root;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Only the logs item is handled here and returns true; any other id goes to the
                // base implementation.
                case Resource.Id.logs:
                    ViewModel.ShowLogsCommand.Execute();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
