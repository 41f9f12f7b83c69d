/*
 * Supplies the fragment for the app movement info view model, inflating its layout with bindings
 * to that view model.
 */
using Android.Content.PM;
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.AppMovements;
using CyveRo.Mobile.Droid.CustomControls;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace CyveRo.Mobile.Droid.Activities
{
    /// <summary>
    /// Register fixes the Java class name this type gets in the Android runtime, in place of a
    /// generated one.
    /// </summary>
    [Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.AppMovementInfoFragment")]
    public class AppMovementInfoFragment : MvxFragment<AppMovementInfoViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The view is inflated without a parent, so the host attaches it to the container.
            return this.BindingInflate(Resource.Layout.fragment_appmovementinfo, null);
        }
    }
}
