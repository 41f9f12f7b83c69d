/*
 * Hosts the work order task edit screen: on creation it inflates the generic fragment layout,
 * makes its toolbar the action bar and binds the bar title to the view model's TitleView.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using MvvmCross.Binding.BindingContext;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class WorkOrderTaskEditActivity : LifeFragmentActivity<WorkOrderTaskEditViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_generic_fragment);
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            // Placed after SetSupportActionBar because SupportActionBar is only set by that call;
            // the title then follows TitleView.
            this.CreateBinding(SupportActionBar)
                    .For(v => v.Title)
                    .To<WorkOrderTaskEditViewModel>(vm => vm.TitleView)
                    .Apply();
        }
    }
}
