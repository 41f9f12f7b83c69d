/*
 * Subclasses MvxFilteringAdapter and adds no behaviour. The IntPtr/JniHandleOwnership constructor
 * lets the Android runtime rebuild the managed wrapper for an existing Java object.
 */
using System;
using Android.Content;
using Android.Runtime;
using MvvmCross.Platforms.Android.Binding.Views;

namespace CyveRo.Mobile.Droid.Adapters
{
    public class GmFilteringAdapter : MvxFilteringAdapter
    {
        public GmFilteringAdapter(Context context) : base(context)
        {
        }

        protected GmFilteringAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
