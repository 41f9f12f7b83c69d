// Stand-in for MvvmCross.Binding.Bindings.Target.Construction.IMvxPluginTargetBindingFactory (MvvmCross binding).
using System.Collections.Generic;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    /// <summary>
    /// Makes target bindings for the view types and names it lists.
    /// </summary>
    public interface IMvxPluginTargetBindingFactory
    {
        /// <summary>The view types and target names served.</summary>
        IEnumerable<MvxTypeAndNamePair> SupportedTypes { get; }

        /// <summary>A binding of the named target on the view; null when it cannot make one.</summary>
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }
}
