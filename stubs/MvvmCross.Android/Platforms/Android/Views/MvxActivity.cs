// Stand-in for MvvmCross.Platforms.Android.Views.MvxActivity (MvvmCross Android platform).
using System;
using Android.OS;
using Android.Runtime;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views.Base;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views
{
    /// <summary>
    /// An activity bound to its view model. OnCreate waits for the setup, then takes the view model that
    /// navigation parked for it (the intent's cache key) or, started otherwise, loads one of the type of its
    /// ViewModel property. The lifecycle reaches the view model (created, appearing, appeared,
    /// disappearing, disappeared, destroyed); SetContentView(layout) inflates with bindings.
    /// </summary>
    public abstract class MvxActivity : MvxEventSourceActivity, IMvxAndroidView
    {
        /// <summary>A new activity.</summary>
        protected MvxActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, () => LayoutInflater);
        }

        /// <summary>The managed peer of a Java activity.</summary>
        protected MvxActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(this, () => LayoutInflater);
        }

        /// <inheritdoc />
        public IMvxBindingContext BindingContext { get; set; }

        /// <summary>The object the layout's bindings read from (the view model).</summary>
        public object DataContext
        {
            get
            {
                return BindingContext.DataContext;
            }
            set
            {
                BindingContext.DataContext = value;
            }
        }

        /// <inheritdoc />
        public IMvxViewModel ViewModel
        {
            get
            {
                return DataContext as IMvxViewModel;
            }
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        /// <summary>Inflates the layout with bindings to the view model and shows it.</summary>
        public override void SetContentView(int layoutResId)
        {
            var view = this.BindingInflate(layoutResId, null);
            SetContentView(view);
        }

        /// <summary>Called after the view model was set.</summary>
        protected virtual void OnViewModelSet()
        {
        }

        /// <inheritdoc />
        protected override void OnCreate(Bundle bundle)
        {
            var waitsForSetup = this is IMvxSetupMonitor;
            if (!waitsForSetup)
            {
                MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).EnsureInitialized();
            }
            base.OnCreate(bundle);
            if (waitsForSetup)
            {
                return;
            }
            if (ViewModel == null)
            {
                var viewModel = LoadViewModel();
                if (viewModel != null)
                {
                    ViewModel = viewModel;
                }
            }
            ViewModel?.ViewCreated();
        }

        /// <inheritdoc />
        protected override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        /// <inheritdoc />
        protected override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        /// <inheritdoc />
        protected override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        /// <inheritdoc />
        protected override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        /// <inheritdoc />
        protected override void OnDestroy()
        {
            ViewModel?.ViewDestroy(IsFinishing);
            base.OnDestroy();
            BindingContext.ClearAllBindings();
        }

        private IMvxViewModel LoadViewModel()
        {
            var ioc = Mvx.IoCProvider;
            if (Intent != null && Intent.HasExtra(MvxChildViewModelCache.IntentKey) && ioc.TryResolve(out MvxChildViewModelCache cache))
            {
                var parked = cache.GetAndClear(Intent.GetIntExtra(MvxChildViewModelCache.IntentKey, 0));
                if (parked != null)
                {
                    return parked;
                }
            }
            var viewModelType = MvxViewsContainer.GetViewModelType(GetType());
            return viewModelType == null ? null : ioc.Resolve<IMvxViewModelLoader>().LoadViewModel(new MvxViewModelRequest(viewModelType));
        }
    }
}
