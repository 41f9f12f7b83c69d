// Stand-in for MvvmCross.Platforms.Android.Binding.Target.MvxAndroidTargetBinding<TTarget, TValue> (MvvmCross Android
// binding): base of the target bindings of Android views.
using MvvmCross.Binding.Bindings.Target;

namespace MvvmCross.Platforms.Android.Binding.Target
{
    /// <summary>
    /// A target binding of an Android view; values are converted to TValue and put in by SetValueImpl.
    /// </summary>
    public abstract class MvxAndroidTargetBinding<TTarget, TValue> : MvxConvertingTargetBinding<TTarget, TValue>
        where TTarget : class
    {
        /// <summary>A binding on the view.</summary>
        protected MvxAndroidTargetBinding(TTarget target) : base(target)
        {
        }
    }
}
