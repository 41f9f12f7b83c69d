/*
 * Hosts the shared behaviour of the app's MvvmCross activities and the item search screens built
 * on it. BaseActivity turns off the entry animation and checks the MvvmCross app start when an
 * activity is created. BaseActivity<T> adds a typed view model on top of it. ItemSearchActivity
 * loads the search layout, installs its toolbar and binds the toolbar title to the view model's
 * ViewTitle. The multi and single variants fix the result type, and each concrete search activity
 * pairs one entity type with its view model and parameters.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels;
using CyveRo.Mobile.Core.ViewModels.Assets;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.CustomFields;
using CyveRo.Mobile.Core.ViewModels.Parts;
using CyveRo.Mobile.Core.ViewModels.Recipients;
using CyveRo.Mobile.Core.ViewModels.Store;
using CyveRo.Mobile.Core.ViewModels.Technicians;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;
using CyveRo.Mobile.Core.ViewModels.WorkRequests;
using CyveRo.Mobile.Droid.CustomControls;
using CyveRo.Mobile.Droid.Helpers;
using CyveRo.Mobile.Droid.Interface;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Droid.Activities
{
    /// <summary>
    /// Root of the activity hierarchy; every activity below reaches OnCreate through it, so the app
    /// start check runs wherever a screen is opened.
    /// </summary>
    public abstract class BaseActivity : MvxActivity
    {
        protected BaseActivity() : base() { }
        protected BaseActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Passing 0 for both animations shows this activity with no transition animation.
            OverridePendingTransition(0, 0);

            // Resolved after base.OnCreate; when the MvvmCross app start reports it has not run,
            // its start state is reset.
            var mvxAppStart = Mvx.IoCProvider.Resolve<IMvxAppStart>();

            if (!mvxAppStart.IsStarted)
            {
                mvxAppStart.ResetStart();
            }
        }

        private void RestartOnSplashScreen()
        {
            var intent = BaseContext.PackageManager.GetLaunchIntentForPackage(BaseContext.PackageName);
            intent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.ClearTop);
            StartActivity(intent);
        }
    }

    /// <summary>
    /// Gives a typed ViewModel over the base one.
    /// </summary>
    public abstract class BaseActivity<T> : BaseActivity where T : MvxViewModel
    {
        protected BaseActivity(): base() { }
        protected BaseActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Hides the base ViewModel with a typed one; the getter casts, so a view model of any
        /// other type throws InvalidCastException, and code holding a BaseActivity reference still
        /// sees the untyped base property.
        /// </summary>
        public new T ViewModel
        {
            get => (T)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    /// <summary>
    /// Every concrete search activity is portrait only, and AdjustResize shrinks the window when
    /// the soft keyboard opens so the search field and list stay visible; the empty label is
    /// replaced by the bound ViewTitle.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class AssetSearchActivity : ItemSearchActivity<AssetSearchViewModel, BackOfficeAsset, ItemCell, AssetSearchViewModelParameters>
    { }


    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class BaseMobileSearchActivity : ItemSearchActivity<BaseMobileSearchViewModel, DMA.Common.Models.BaseMobile, ItemCell, BaseMobileSearchViewModelParameters>
    { }


    /// <summary>
    /// Generic search screen: TItemSearchViewModel must search TItem entities shown in lazy-loading
    /// TCell cells, configured by TSearchViewModelParameters, and produce a TResult.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public abstract class ItemSearchActivity<
        TItemSearchViewModel, TItem, TCell, TSearchViewModelParameters, TResult> : LifeFragmentActivity<TItemSearchViewModel>
        where TItemSearchViewModel : ItemSearchBaseViewModel<TItem, TCell, TSearchViewModelParameters, TResult>
        where TItem : class, DMA.Common.Interfaces.IBusinessEntity, new()
        where TCell : ItemCell, ILazyLoadCell
        where TSearchViewModelParameters : ItemSearchViewModelParameters, new()
        where TResult : class, IItemSearchResult<TItem>, new()
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The layout must be set before FindViewById, which returns null for ids not yet in
            // the view tree.
            SetContentView(Resource.Layout.itemsearchactivity);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            // SupportActionBar is only non-null after SetSupportActionBar, so the title binding
            // has to follow it; from then on each ViewTitle change updates the toolbar title.
            this.CreateBinding(SupportActionBar).For(t => t.Title).To((TItemSearchViewModel vm) => vm.ViewTitle).Apply();
        }
    }

    /// <summary>
    /// Fixes the result type to ItemSearchViewModelMultiResult&lt;TItem&gt; and requires parameters
    /// that carry TItem, for searches that return several items.
    /// </summary>
    public abstract class ItemSearchMultiActivity<
        TItemSearchViewModel, TItem, TCell, TSearchViewModelParameters> :
        ItemSearchActivity<TItemSearchViewModel, TItem, TCell, TSearchViewModelParameters, ItemSearchViewModelMultiResult<TItem>>
        where TItemSearchViewModel : ItemSearchMultiResultViewModel<TItem, TCell, TSearchViewModelParameters>
        where TItem : class, DMA.Common.Interfaces.IBusinessEntity, new()
        where TCell : ItemCell, ILazyLoadCell
        where TSearchViewModelParameters : ItemSearchMultiResultViewModelParameters<TItem>, new()
    { }


    /// <summary>
    /// Same as the multi variant but with ItemSearchViewModelSingleResult&lt;TItem&gt;, for
    /// searches that return one item.
    /// </summary>
    public abstract class ItemSearchSingleActivity<
        TItemSearchViewModel, TItem, TCell, TSearchViewModelParameters> :
        ItemSearchActivity<TItemSearchViewModel, TItem, TCell, TSearchViewModelParameters, ItemSearchViewModelSingleResult<TItem>>
        where TItemSearchViewModel : ItemSearchSingleResultViewModel<TItem, TCell, TSearchViewModelParameters>
        where TItem : class, DMA.Common.Interfaces.IBusinessEntity, new()
        where TCell : ItemCell, ILazyLoadCell
        where TSearchViewModelParameters : ItemSearchViewModelParameters, new()
    { }

    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class PartSearchActivity : ItemSearchActivity<PartSearchViewModel, BackOfficePart, ItemCell, PartSearchViewModelParameters>
    { }

    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class RecipientSearchActivity : ItemSearchActivity<RecipientSearchViewModel, BackOfficeRecipient, ItemCell, ItemSearchViewModelParameters>
    { }

    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class StoreSearchActivity : ItemSearchActivity<StoreSearchViewModel, BackOfficeStore, ItemCell, StoreSearchViewModelParameters>
    { }

    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class TechnicianSearchActivity : ItemSearchActivity<TechnicianSearchViewModel, BackOfficeTechnician, ItemCell, ItemSearchViewModelParameters>
    { }

    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class WorkOrderSearchActivity : ItemSearchActivity<WorkOrderSearchViewModel, WorkOrder, ItemCell, WorkOrderSearchViewModelParameters>
    { }
}
