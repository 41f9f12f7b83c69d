/*
 * Fragment for a work request's files, which returns a layout inflated with bindings to its view
 * model.
 */
using Android.OS;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels.WorkRequests;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using Xamarin.Essentials;

namespace CyveRo.Mobile.Droid.Activities
{
    /// <summary>
    /// Register fixes the Java class name under which Android sees this fragment.
    /// </summary>
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.activities.WorkRequestFilesFragment")]
    public class WorkRequestFilesFragment : MvxFragment<WorkRequestFilesViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_workrequest_file, null);
            return view;
        }
    }
}
