/*
 * Common base for fragments shown in MainActivity. Each subclass supplies a layout id and whether
 * the drawer applies. OnCreate requests an options menu only when the drawer is on, and it sets
 * the window to resize for the soft keyboard. OnCreateView inflates the bound layout and makes its
 * toolbar the action bar. OnResume passes the drawer flag to the activity. The host must be a
 * MainActivity, or the casts yield null and the calls on them fail.
 */
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Droid.Activities;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace CyveRo.Mobile.Droid.Fragments
{
    public abstract class BaseMainActivityFragment<T> : LifeFragment<T>
            where T : LifeViewModel
    {
        protected abstract bool DrawerEnabled { get; }
        protected abstract int ResourceLayout { get; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (DrawerEnabled)
                HasOptionsMenu = true;

            if (Activity.Window != null)
                Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            if (DrawerEnabled)
            {
                // The menu is emptied so that app_bar is inflated onto a clean menu, and then the
                // activity adds its initials item to it.
                menu.Clear();
                inflater.Inflate(Resource.Menu.app_bar, menu);

                (Activity as MainActivity).AddInitials(menu);
            }

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is not used; the view returned is the one inflated with bindings
            // from ResourceLayout.
            var ignored = base.OnCreateView(inflater, container, savedInstanceState);

            var root = this.BindingInflate(ResourceLayout, null);
            (Activity as MainActivity).SetSupportActionBar(root.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar));
            (Activity as MainActivity).SupportActionBar.SetLogo(Resource.Drawable.bgbarblanc);

            return root;
        }

        public override void OnResume()
        {
            // This is set on every resume, so the activity's drawer state follows whichever
            // fragment is showing.
            base.OnResume();

            (Activity as MainActivity).DrawerEnabled = DrawerEnabled;
        }
    }
}
