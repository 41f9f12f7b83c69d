/*
 * Hosts the back-office inventory screen as a parent activity for BackOfficeInventoryViewModel,
 * with IChildViewModel children. The constructor fills the base class's
 * FragmentTypeForViewmodelType map, pairing each of the three child view model types with the
 * fragment that shows it. LayoutResource gives the base class the activity_maintinventory layout
 * to use.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using CyveRo.Mobile.Core.ViewModels.BackOfficeInventories;
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "",
            ScreenOrientation = ScreenOrientation.Portrait,
            WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    public class BackOfficeInventoryActivity : ParentActivity<BackOfficeInventoryViewModel, IChildViewModel>
    {
        public BackOfficeInventoryActivity()
        {
            // popolo dizionario con ChildViewModel x Fragment
            FragmentTypeForViewmodelType[typeof(BackOfficeInventoryInfoViewModel)] = typeof(BackOfficeInventoryInfoFragment);
            FragmentTypeForViewmodelType[typeof(BackOfficeInventoryPartsToReadViewModel)] = typeof(BackOfficeInventoryPartsToReadFragment);
            FragmentTypeForViewmodelType[typeof(BackOfficeInventoryPartsReadViewModel)] = typeof(BackOfficeInventoryPartsReadFragment);
        }
        protected override int LayoutResource
        {
            get { return Resource.Layout.activity_maintinventory; }
        }
    }
}
