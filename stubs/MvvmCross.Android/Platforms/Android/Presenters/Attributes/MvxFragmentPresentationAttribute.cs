// Stand-in for MvvmCross.Platforms.Android.Presenters.Attributes.MvxFragmentPresentationAttribute (MvvmCross Android
// platform).
using System;
using MvvmCross.Presenters.Attributes;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    /// <summary>
    /// The view is a fragment put into a container of the activity showing the host view model.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxFragmentPresentationAttribute : MvxBasePresentationAttribute
    {
        /// <summary>A fragment in the container of the host's activity (the current activity when no host is named).</summary>
        public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null, int fragmentContentId = 0, bool addToBackStack = false)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
            AddToBackStack = addToBackStack;
        }

        /// <summary>View model of the activity hosting the fragment.</summary>
        public Type ActivityHostViewModelType { get; set; }

        /// <summary>Id of the container view.</summary>
        public int FragmentContentId { get; set; }

        /// <summary>Whether back returns to what the container showed before.</summary>
        public bool AddToBackStack { get; set; }
    }
}
