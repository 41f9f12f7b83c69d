/*
 * Supplies the work order downtime fragment. It inflates its layout with MvvmCross bindings to the
 * downtime view model and returns it unattached for the fragment manager to add.
 */
using Android.Content.PM;
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.AppWorkOrders;
using CyveRo.Mobile.Droid.CustomControls;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Xamarin.Essentials;

namespace CyveRo.Mobile.Droid.Activities
{
    /// <summary>
    /// Register pins the Java class name used for this type in the Android runtime, so it does not
    /// depend on a generated name.
    /// </summary>
    [Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.AppWorkOrderDowntimeFragment")]
    public class AppWorkOrderDowntimeFragment : MvxFragment<AppWorkOrderDowntimeViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.fragment_appworkorder_downtime, null);
        }
    }
}
