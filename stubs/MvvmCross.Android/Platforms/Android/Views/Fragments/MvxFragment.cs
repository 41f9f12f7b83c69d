// Stand-in for MvvmCross.Platforms.Android.Views.Fragments.MvxFragment (MvvmCross Android platform).
using System;
using Android.OS;
using Android.Runtime;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments.EventSource;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    /// <summary>
    /// A fragment bound to its view model (set by the presenter or the pager adapter); BindingInflate
    /// inflates with the host activity's inflater. The lifecycle reaches the view model; the view's bindings
    /// end with the view.
    /// </summary>
    public class MvxFragment : MvxEventSourceFragment, IMvxFragmentView
    {
        /// <summary>A new fragment.</summary>
        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, () => Activity?.LayoutInflater ?? LayoutInflater);
        }

        /// <summary>The managed peer of a Java fragment.</summary>
        protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(null, () => Activity?.LayoutInflater ?? LayoutInflater);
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

        /// <summary>Called after the view model was set.</summary>
        protected virtual void OnViewModelSet()
        {
        }

        /// <inheritdoc />
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        /// <inheritdoc />
        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        /// <inheritdoc />
        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        /// <inheritdoc />
        public override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        /// <inheritdoc />
        public override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        /// <inheritdoc />
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext.ClearAllBindings();
        }

        /// <inheritdoc />
        public override void OnDestroy()
        {
            ViewModel?.ViewDestroy(true);
            base.OnDestroy();
        }
    }
}
