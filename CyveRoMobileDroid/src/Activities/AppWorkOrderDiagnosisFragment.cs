/*
 * Supplies the work order diagnosis fragment. It asks the host window to keep the soft keyboard
 * hidden, then inflates its layout with bindings to the diagnosis view model.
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
    [Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.AppWorkOrderDiagnosisFragment")]
    public class AppWorkOrderDiagnosisFragment : MvxFragment<AppWorkOrderDiagnosisesViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The mode is set on the host activity's window, not on this fragment. It therefore
            // stays in force after this fragment is gone, until something else changes it.
            if (Activity.Window != null)
            {
                Activity.Window.SetSoftInputMode(SoftInput.StateHidden);
            }
            return this.BindingInflate(Resource.Layout.fragment_appworkorder_diagnosis, null);
        }
    }
}
