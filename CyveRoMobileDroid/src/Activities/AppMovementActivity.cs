/*
 * Hosts the app movement screen as a portrait activity whose child view models are shown as
 * fragments. Its constructor pairs each child view model type with the fragment class that
 * displays it.
 */
using Android.App;

using Android.Content.PM;
using Android.Views;

using CyveRo.Mobile.Core.ViewModels.AppMovements;
using Android.OS;

namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustPan)]
    public class AppMovementActivity : ParentActivity<AppMovementViewModel, IAppMovementChildViewModel>
    {
        public AppMovementActivity()
        {
            // These pairings are filled in the constructor, so they exist before OnCreate runs.
            FragmentTypeForViewmodelType[typeof(AppMovementInfoViewModel)] = typeof(AppMovementInfoFragment);
            FragmentTypeForViewmodelType[typeof(AppMovementContextViewModel)] = typeof(AppMovementContextFragment);
        }
        protected override int LayoutResource => Resource.Layout.activity_appmovement;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }

    }
}
