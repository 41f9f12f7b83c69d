/*
 * Shows the meter input screen for MetersInputViewModel in portrait, on top of
 * LifeFragmentActivity. It inflates the layout, installs the toolbar as the support action bar and
 * binds the action bar title to the view model's TitleView.
 */
using Android.App;
using Android.Content.PM;
using AndroidX.AppCompat.Widget;
using CyveRo.Mobile.Core.ViewModels.Meters;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;

namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "",
              ScreenOrientation = ScreenOrientation.Portrait,
              WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    public class MeterInputsActivity : LifeFragmentActivity<MetersInputViewModel>
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_metersinputs);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            // Done after SetSupportActionBar so that SupportActionBar is not null.
            this.CreateBinding(SupportActionBar).For(v => v.Title).To<MetersInputViewModel>(vm => vm.TitleView).Apply();
        }
    }
}
