// Stand-in for MvvmCross.Platforms.Android.Views.IMvxAndroidView (MvvmCross Android platform).
using MvvmCross.Binding.BindingContext;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views
{
    /// <summary>
    /// An activity bound to a view model.
    /// </summary>
    public interface IMvxAndroidView : IMvxView, IMvxBindingContextOwner
    {
    }
}
