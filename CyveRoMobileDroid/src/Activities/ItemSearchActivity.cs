/*
 * Abstract base screen for item searches, generic over view model, item, cell and parameter types:
 * on creation it inflates the search layout, installs its toolbar as the action bar and binds the
 * bar's title to ViewTitle.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using MvvmCross.Binding.BindingContext;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Assets;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public abstract class ItemSearchActivity<TItemSearchViewModel, TItem, TCell, TSearchViewModelParameters>
        : LifeFragmentActivity<TItemSearchViewModel>
        where TItemSearchViewModel : ItemSearchViewModel<TItem, TCell, TSearchViewModelParameters>
        where TItem : class, DMA.Common.Interfaces.IBusinessEntity, new ()
        where TCell : ItemCell, ILazyLoadCell
        where TSearchViewModelParameters : ItemSearchViewModelParameters, new()
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The toolbar lookup just below relies on this layout being inflated first.
            SetContentView(Resource.Layout.activity_assetsearch);
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            // SupportActionBar is set only by the call above, so the binding must come after it.
            this.CreateBinding(SupportActionBar)
                    .For(v => v.Title)
                    .To<AssetSearchViewModel>(vm => vm.ViewTitle)
                    .Apply();
        }
    }
}
