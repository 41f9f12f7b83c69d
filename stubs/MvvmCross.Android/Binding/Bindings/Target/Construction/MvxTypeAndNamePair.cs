// Stand-in for MvvmCross.Binding.Bindings.Target.Construction.MvxTypeAndNamePair (MvvmCross binding).
using System;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    /// <summary>
    /// A view type and the binding name a factory serves for it.
    /// </summary>
    public class MvxTypeAndNamePair
    {
        /// <summary>The pair.</summary>
        public MvxTypeAndNamePair(Type type, string name)
        {
            Type = type;
            Name = name;
        }

        /// <summary>The view type (its subclasses are served too).</summary>
        public Type Type { get; }

        /// <summary>The target name written in bindings.</summary>
        public string Name { get; }
    }
}
