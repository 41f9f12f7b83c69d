// Stand-in for MvvmCross.Platforms.Android.Views.Fragments.MvxFragment<TViewModel> (MvvmCross Android platform).
using System;
using Android.Runtime;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    /// <summary>
    /// A fragment bound to a view model of type TViewModel.
    /// </summary>
    public class MvxFragment<TViewModel> : MvxFragment
        where TViewModel : class, IMvxViewModel
    {
        /// <summary>A new fragment.</summary>
        public MvxFragment()
        {
        }

        /// <summary>The managed peer of a Java fragment.</summary>
        protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The view model.</summary>
        public new TViewModel ViewModel
        {
            get
            {
                return (TViewModel)base.ViewModel;
            }
            set
            {
                base.ViewModel = value;
            }
        }
    }
}
