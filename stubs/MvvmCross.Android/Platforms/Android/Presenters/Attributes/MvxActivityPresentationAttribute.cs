// Stand-in for MvvmCross.Platforms.Android.Presenters.Attributes.MvxActivityPresentationAttribute (MvvmCross Android
// platform).
using System;
using MvvmCross.Presenters.Attributes;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    /// <summary>
    /// The view is an activity, started through an intent from the top activity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxActivityPresentationAttribute : MvxBasePresentationAttribute
    {
    }
}
