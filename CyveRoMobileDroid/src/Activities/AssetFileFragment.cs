/*
 * Supplies the asset files fragment, whose view is a single layout bound to the asset file view
 * model.
 */
using Android.Content.PM;
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Assets;
using CyveRo.Mobile.Droid.Adapters;
using CyveRo.Mobile.Droid.CustomControls;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Xamarin.Essentials;
using static Android.Graphics.BitmapFactory;

namespace CyveRo.Mobile.Droid.Activities
{
    [Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.AssetFileFragment")]
    public class AssetFileFragment : MvxFragment<AssetFileViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The view is inflated with no parent so the fragment manager can place it in the
            // container; the base call's result is not used.
            return this.BindingInflate(Resource.Layout.fragment_asset_files, null);
        }
    }
}
