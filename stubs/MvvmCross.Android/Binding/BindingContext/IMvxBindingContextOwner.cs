// Stand-in for MvvmCross.Binding.BindingContext.IMvxBindingContextOwner (MvvmCross binding).
namespace MvvmCross.Binding.BindingContext
{
    /// <summary>
    /// A view (activity, fragment, list row) owning a binding context.
    /// </summary>
    public interface IMvxBindingContextOwner
    {
        /// <summary>The view's binding context.</summary>
        IMvxBindingContext BindingContext { get; set; }
    }
}
