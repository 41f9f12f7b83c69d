/*
 * Shows a custom fields list in a portrait activity. OnCreate sets the layout, installs its
 * toolbar as the action bar, binds the toolbar title to the view model's label and gives the list
 * its item template selector.
 */
using Android.App;

using MvvmCross.Commands;
using MvvmCross.Binding.BindingContext;
using Android.Content.PM;
using Android.Views;
using Android.OS;
using CyveRo.Mobile.Core.ViewModels.CustomFields;
using CyveRo.Mobile.Droid.Adapters;


namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustPan)]
    public class CustomFieldsActivity : LifeFragmentActivity<CustomFieldsViewModel>
    {

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_customfields);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            // SupportActionBar wraps the toolbar only after SetSupportActionBar is called, so this
            // binding must come after it.
            this.CreateBinding(SupportActionBar).For(x => x.Title).To((CustomFieldsViewModel vm) => vm.TitleViewLabel).Apply();
            var mainRecyclerView = FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.reclycer_view);
            mainRecyclerView.ItemTemplateSelector = new CustomFieldTemplateSelector();
        }
    }
}
