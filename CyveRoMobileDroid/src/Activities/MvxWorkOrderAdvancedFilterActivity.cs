/*
 * Hosts the advanced work order filter as a parent activity whose children implement
 * IWorkOrderAdvancedFilterChildViewModel. The constructor maps the single general-filter child
 * view model type to WorkOrderAdvancedFilterGeneralFragment in the base class's
 * FragmentTypeForViewmodelType. LayoutResource gives the base class the
 * activity_workorderadvancedfilter layout.
 */
using Android.App;
using Android.OS;
using CyveRo.Mobile.Core.Models;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.Text;
using MvvmCross.Commands;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using Android.Content;
using AndroidX.AppCompat.Widget;
using CyveRo.Mobile.Droid.Helpers;
using Android.Views;
using MvvmCross.Binding.Extensions;
using Android.Content.PM;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.WorkOrderAdvancedFilter;

namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "",
             ScreenOrientation = ScreenOrientation.Portrait,
             WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    public class MvxWorkOrderAdvancedFilterActivity : ParentActivity<WorkOrderAdvancedFilterViewModel, IWorkOrderAdvancedFilterChildViewModel>
    {
        public MvxWorkOrderAdvancedFilterActivity()
        {
            // popolo dizionario con ChildViewModel x Fragment
            FragmentTypeForViewmodelType[typeof(WorkOrderAdvancedFilterGeneralViewModel)] = typeof(WorkOrderAdvancedFilterGeneralFragment);
        }

        protected override int LayoutResource
        {
            get { return Resource.Layout.activity_workorderadvancedfilter; }
        }
    }
}
