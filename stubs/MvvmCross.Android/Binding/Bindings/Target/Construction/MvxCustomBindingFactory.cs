// Stand-in for MvvmCross.Binding.Bindings.Target.Construction.MvxCustomBindingFactory<TTarget> (MvvmCross binding).
using System;
using System.Collections.Generic;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    /// <summary>
    /// Serves one target name on TTarget (and its subclasses) with a binding made by a function.
    /// </summary>
    public class MvxCustomBindingFactory<TTarget> : IMvxPluginTargetBindingFactory
        where TTarget : class
    {
        private readonly string targetName;
        private readonly Func<TTarget, IMvxTargetBinding> targetBindingCreator;

        /// <summary>A factory of the name, making bindings with the function.</summary>
        public MvxCustomBindingFactory(string targetName, Func<TTarget, IMvxTargetBinding> targetBindingCreator)
        {
            this.targetName = targetName;
            this.targetBindingCreator = targetBindingCreator;
        }

        /// <inheritdoc />
        public IEnumerable<MvxTypeAndNamePair> SupportedTypes
        {
            get
            {
                yield return new MvxTypeAndNamePair(typeof(TTarget), targetName);
            }
        }

        /// <inheritdoc />
        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            return target is TTarget typed ? targetBindingCreator(typed) : null;
        }
    }
}
