// Stand-in for MvvmCross.Platforms.Android.Views.Fragments.EventSource.MvxEventSourceFragment (MvvmCross Android
// platform).
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;

namespace MvvmCross.Platforms.Android.Views.Fragments.EventSource
{
    /// <summary>
    /// A fragment telling listeners when its view was made and destroyed.
    /// </summary>
    public class MvxEventSourceFragment : Fragment
    {
        /// <summary>A new fragment.</summary>
        public MvxEventSourceFragment()
        {
        }

        /// <summary>The managed peer of a Java fragment.</summary>
        protected MvxEventSourceFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>Raised after OnCreateView.</summary>
        public event EventHandler CreateViewCalled;

        /// <summary>Raised after OnDestroyView.</summary>
        public event EventHandler DestroyViewCalled;

        /// <inheritdoc />
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            CreateViewCalled?.Invoke(this, EventArgs.Empty);
            return view;
        }

        /// <inheritdoc />
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            DestroyViewCalled?.Invoke(this, EventArgs.Empty);
        }
    }
}
