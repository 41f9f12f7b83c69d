/*
 * Runs the main screen: a left navigation drawer around the content, both filled by MainViewModel.
 * On first creation it asks the view model to show the menu and the home page. The drawer opens
 * and closes from the toolbar home button and closes on back, and DrawerEnabled locks or unlocks
 * it. Each resume hands pending notification data to a background task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Security;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.ViewModels;
using CyveRo.Mobile.Droid.CustomControls;
using CyveRo.Mobile.Droid.Helpers;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using AndroidX.DrawerLayout.Widget;

namespace CyveRo.Mobile.Droid.Activities
{
    /// <summary>
    /// SingleTop reuses the running instance when it is launched while already on top, and Register
    /// fixes the Java class name of the Android peer.
    /// </summary>
    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    [Register("jalsario.gmao.mobile.droid.activities.MainActivity")]
    public class MainActivity : BaseActivity<MainViewModel>
    {
        /// <summary>
        /// Applies the lock mode as soon as it is set, so it needs drawLayout, which OnCreate
        /// assigns; setting it earlier throws NullReferenceException.
        /// </summary>
        public bool DrawerEnabled
        {
            get
            {
                return drawerEnabled;
            }
            set
            {
                drawerEnabled = value;
                UpdateDrawerEnabled();
            }
        }

        private bool drawerEnabled;
        private FrameLayout drawerList;
        private DrawerLayout drawLayout;

        /// <summary>
        /// Menu item 500 holds the user code; when it already exists only its text is updated, so
        /// repeated calls never add a second item.
        /// </summary>
        public void AddInitials(IMenu menu)
        {
            if (menu != null)
            {
                var initialsItem = menu.FindItem(500);
                if (initialsItem != null)
                {
                    var textView = initialsItem.ActionView as TextView;
                    textView.Text = ViewModel.UserCode;
                }
                else
                {
                    var textView = new TextView(this) { Text = ViewModel.UserCode };
                    textView.SetTextColor(ResourceHelper.GetColor(this, Resource.Color.gray_medium));
                    textView.Typeface = UIHelper.BodyFont;

                    // Group 0, id 500, order 500; the empty title is unused because the TextView
                    // action view is drawn instead, and Always keeps it in the toolbar rather than
                    // the overflow menu.
                    menu.Add(0, 500, 500, string.Empty)
                        .SetActionView(textView)
                        .SetShowAsAction(Android.Views.ShowAsAction.Always);
                }
            }
        }

        /// <summary>
        /// Back first closes an open drawer and only leaves the screen when the drawer is already
        /// closed.
        /// </summary>
        public override void OnBackPressed()
        {
            if (drawLayout.IsDrawerOpen(drawerList))
            {
                drawLayout.CloseDrawer(drawerList);
                return;
            }
            base.OnBackPressed();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The home button toggles the drawer; it only opens when the drawer is unlocked, so
            // with DrawerEnabled false a press does nothing but is still consumed by returning
            // true.
            if (item.ItemId == global::Android.Resource.Id.Home &&
                drawLayout != null)
            {
                if (drawLayout.IsDrawerOpen(drawerList))
                {
                    drawLayout.CloseDrawer(drawerList);
                }
                else
                {
                    if (drawLayout.GetDrawerLockMode(drawerList) == DrawerLayout.LockModeUnlocked)
                    {
                        drawLayout.OpenDrawer(drawerList);
                    }
                }
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnCreate(Bundle bundle)
        {
            // base.OnCreate runs first so the view model is attached before UserId and the Show
            // calls read it.
            base.OnCreate(bundle);

            if (Mvx.IoCProvider.TryResolve<ICrashlyticsService>(out var crashlyticsService))
            {
                crashlyticsService.SetUserIdentifier(ViewModel.UserId);
            }

            SetContentView(Resource.Layout.main_activity);
            drawLayout = FindViewById<DrawerLayout>(Resource.Id.drawerlayout);
            drawerList = FindViewById<FrameLayout>(Resource.Id.left_drawer);

            // A null bundle means a fresh start; on recreation from saved state the menu and home
            // page are not shown again.
            if (bundle == null)
            {
                ViewModel.ShowMenu();
                ViewModel.ShowHome();
            }

            // On API levels below 21 the Google Play services security provider is updated; any
            // exception is logged instead of stopping the activity.
            if ((int)Build.VERSION.SdkInt < 21)
            {
                try
                {
                    ProviderInstaller.InstallIfNeeded(Android.App.Application.Context);
                }
                catch (Exception ex)
                {
                    if (Mvx.IoCProvider.TryResolve<ILogsService>(out var logsService))
                    {
                        logsService.AddLogAsync(ex.Message, ex.StackTrace);
                    }
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (Mvx.IoCProvider.TryResolve<INotificationsService>(out var notificationsService))
            {
                if (notificationsService.CanTreatDatas)
                {
                    // Runs off the UI thread with no cancellation, so processing continues after
                    // the activity pauses.
                    Task.Run(async () =>
                    {
                        await notificationsService.TreatDatas(CancellationToken.None);
                    });
                }
            }
        }

        /// <summary>
        /// Closes the drawer if it is open; true when it was. The menu calls it before it runs an
        /// entry.
        /// </summary>
        public bool CloseDrawer()
        {
            if (drawLayout.IsDrawerOpen(drawerList))
            {
                drawLayout.CloseDrawer(drawerList);
                return true;
            }
            return false;
        }

        /// <summary>
        /// LockModeLockedClosed closes the drawer and blocks opening it by swipe; LockModeUnlocked
        /// allows both.
        /// </summary>
        private void UpdateDrawerEnabled()
        {
            if (drawerEnabled)
            {
                drawLayout.SetDrawerLockMode(DrawerLayout.LockModeUnlocked, drawerList);
            }
            else
            {
                drawLayout.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed, drawerList);
            }
        }
    }
}
