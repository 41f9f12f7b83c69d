// Stand-in for MvvmCross.Platforms.Android.Views.Fragments.IMvxFragmentView (MvvmCross Android platform).
using MvvmCross.Binding.BindingContext;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    /// <summary>
    /// A fragment bound to a view model.
    /// </summary>
    public interface IMvxFragmentView : IMvxBindingContextOwner, IMvxView
    {
    }
}
