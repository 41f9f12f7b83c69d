/*
 * Shows the work request advanced filter screen. OnCreate sets the layout, makes its toolbar the
 * action bar and binds the title to the view model's label.
 */
using Android.App;

using MvvmCross.Commands;
using MvvmCross.Binding.BindingContext;
using Android.Content.PM;
using Android.Views;
using Android.OS;
using CyveRo.Mobile.Core.ViewModels.WorkRequestAdvancedFilter;

namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustPan)]
    public class WorkRequestAdvancedFilterFragmentActivity : LifeFragmentActivity<WorkRequestAdvancedFilterViewModel>
    {

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_workrequestadvancedfilter);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            // This binding must come after SetSupportActionBar, since SupportActionBar refers to
            // the toolbar only from then on.
            this.CreateBinding(SupportActionBar).For(x => x.Title).To((WorkRequestAdvancedFilterViewModel vm) => vm.TitleViewLabel).Apply();
        }
    }
}
