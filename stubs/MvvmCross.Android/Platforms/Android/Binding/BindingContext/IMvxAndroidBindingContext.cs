// Stand-in for MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext (MvvmCross Android binding).
using Android.Views;
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    /// <summary>
    /// A binding context that can inflate layouts, binding each view's MvxBind attribute in it.
    /// </summary>
    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
        /// <summary>Inflates the layout; its views' bindings read from this context's data context.</summary>
        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }
}
