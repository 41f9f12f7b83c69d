/*
 * Hosts an asset as a portrait activity made of child fragments. The constructor pairs the info,
 * file and history view model types with the fragments that show them.
 */
using Android.App;

using Android.Content.PM;
using Android.Views;

using CyveRo.Mobile.Core.ViewModels.Assets;
using Android.OS;
using Android.AccessibilityServices;
using CyveRo.Mobile.Droid.CustomControls;

namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustPan)]
    public class AssetActivity : ParentActivity<AssetViewModel, AssetChildViewModel>
    {
        public AssetActivity()
        {
            FragmentTypeForViewmodelType[typeof(AssetInfoViewModel)] = typeof(AssetInfoFragment);
            FragmentTypeForViewmodelType[typeof(AssetFileViewModel)] = typeof(AssetFileFragment);
            FragmentTypeForViewmodelType[typeof(AssetHistoryViewModel)] = typeof(AssetHistoryFragment);
        }
        protected override int LayoutResource => Resource.Layout.activity_asset;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }

    }
}
