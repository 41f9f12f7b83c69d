// Stand-in for MvvmCross.Binding.Bindings.Target.Construction.IMvxTargetBindingFactoryRegistry (MvvmCross binding).
namespace MvvmCross.Binding.Bindings.Target.Construction
{
    /// <summary>
    /// The target bindings known by view type and name; Setup.FillTargetFactories adds the app's own.
    /// </summary>
    public interface IMvxTargetBindingFactoryRegistry
    {
        /// <summary>Adds the factory; it replaces earlier ones for the same view type and name.</summary>
        void RegisterFactory(IMvxPluginTargetBindingFactory factory);

        /// <summary>A binding of the named target on the view; false when none can be made.</summary>
        bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding);
    }
}
