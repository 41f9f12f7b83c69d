/*
 * Shows the asset tree screen for AssetTreeViewModel in portrait. It inflates the activity layout
 * and makes the layout's toolbar the support action bar. A binding keeps the action bar title in
 * step with the view model's TitleView.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using CyveRo.Mobile.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Commands;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using AndroidX.AppCompat.Widget;
using Android.Views.InputMethods;
using Android.Views;
using Android.Widget;
using MvvmCross.Base;
using CyveRo.Mobile.Droid.Helpers;
using AndroidX.Core.View;

namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "",
              ScreenOrientation = ScreenOrientation.Portrait,
              WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    public class AssetTreeActivity : BaseActivity<AssetTreeViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_assettree);

            SetSupportActionBar(FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar));

            // This must run after SetSupportActionBar, because SupportActionBar is only set once
            // the toolbar is installed.
            this.CreateBinding(SupportActionBar).For(v => v.Title).To<AssetTreeViewModel>(vm => vm.TitleView).Apply();

        }


    }
}
