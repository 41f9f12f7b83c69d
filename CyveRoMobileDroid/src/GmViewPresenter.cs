using AndroidX.Fragment.App;
using Android.Views;
using CyveRo.Mobile.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Reflection;

namespace CyveRo.Mobile.Droid
{
    /// <summary>
    /// Custom View Presenter to tweak the back navigation pile
    /// </summary>
    public class GmViewPresenter : MvxAndroidViewPresenter
    {
        public GmViewPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
        {
        }

        /// <summary>
        /// The base call runs first, and the fragments are closed afterwards within the same
        /// change.
        /// </summary>
        protected override void OnBeforeFragmentChanging(FragmentTransaction fragmentTransaction, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            // A fragment is about to be changed
            // This is the last moment in the fragment cycle where we can close any of the fragments
            base.OnBeforeFragmentChanging(fragmentTransaction, fragment, attribute, request);

            // If we navigate to the the UserConnectionViewModel, close all shown fragments
            // This helps the user as during the login process, pressing "Back" will take them to the login page, and not back to the main page
            if (attribute.ViewModelType == typeof(UserConnectionViewModel))
                CloseFragments();
        }
    }
}
