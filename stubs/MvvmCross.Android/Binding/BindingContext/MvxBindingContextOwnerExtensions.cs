// Stand-in for MvvmCross.Binding.BindingContext.MvxBindingContextOwnerExtensions (MvvmCross binding): fluent and
// text bindings made from code.
namespace MvvmCross.Binding.BindingContext
{
    /// <summary>
    /// Bindings a view makes in its own binding context.
    /// </summary>
    public static class MvxBindingContextOwnerExtensions
    {
        /// <summary>Starts a fluent binding of the target: For(...).To(...).Apply().</summary>
        public static MvxFluentBindingDescription<TTarget> CreateBinding<TTarget>(this IMvxBindingContextOwner contextOwner, TTarget target)
            where TTarget : class
        {
            return new MvxFluentBindingDescription<TTarget>(contextOwner, target);
        }

        /// <summary>Binds the target with binding text ("Target Source; ...") in the owner's context.</summary>
        public static void AddBindings(this IMvxBindingContextOwner view, object target, string bindingText, object clearKey = null)
        {
            view.BindingContext.Bind(target, bindingText);
        }
    }
}
