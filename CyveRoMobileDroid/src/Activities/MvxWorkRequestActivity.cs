/*
 * Hosts a work request view model and its child views in a portrait activity. It pairs four child
 * view model types with their fragment classes in the inherited table and supplies its own layout.
 */
using Android.App;
using Android.Content.PM;
using CyveRo.Mobile.Core.ViewModels.WorkRequests;
using CyveRo.Mobile.Droid.Activities;
using Android.Views;

namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    public class MvxWorkRequestActivity : ParentActivity<WorkRequestViewModel, WorkRequestChildViewModel>
    {
        /// <summary>
        /// Entries are added in the constructor, before any lifecycle callback of the activity
        /// runs.
        /// </summary>
        public MvxWorkRequestActivity()
        {
            this.FragmentTypeForViewmodelType[typeof(WorkRequestInfoViewModel)] = typeof(WorkRequestInfoFragment);
            this.FragmentTypeForViewmodelType[typeof(WorkRequestDetailViewModel)] = typeof(WorkRequestDetailFragment);
            this.FragmentTypeForViewmodelType[typeof(WorkRequestFilesViewModel)] = typeof(WorkRequestFilesFragment);
            this.FragmentTypeForViewmodelType[typeof(WorkRequestRecipientsViewModel)] = typeof(WorkRequestRecipientsFragment);
        }

        protected override int LayoutResource
        {
            get { return Resource.Layout.activity_mvx_wr; }
        }
    }
}
