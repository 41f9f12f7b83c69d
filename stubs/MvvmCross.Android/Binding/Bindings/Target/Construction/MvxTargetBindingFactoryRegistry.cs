// Stand-in for MvvmCross.Binding.Bindings.Target.Construction.MvxTargetBindingFactoryRegistry (MvvmCross binding).
using System;
using System.Collections.Generic;
using MvvmCross.Binding.Extensions;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    /// <summary>
    /// Finds the factory registered for the view's own type, then for its base types and interfaces; with
    /// none, binds a public property of that name, else a public event of that name (to a command).
    /// </summary>
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<(Type, string), IMvxPluginTargetBindingFactory> factories = new Dictionary<(Type, string), IMvxPluginTargetBindingFactory>();

        /// <inheritdoc />
        public void RegisterFactory(IMvxPluginTargetBindingFactory factory)
        {
            foreach (var pair in factory.SupportedTypes)
            {
                factories[(pair.Type, pair.Name)] = factory;
            }
        }

        /// <inheritdoc />
        public bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding)
        {
            binding = null;
            if (target == null || string.IsNullOrEmpty(targetName))
            {
                return false;
            }
            var type = target.GetType();
            for (var current = type; current != null && binding == null; current = current.BaseType)
            {
                binding = Create(current, target, targetName);
            }
            foreach (var face in type.GetInterfaces())
            {
                binding = binding ?? Create(face, target, targetName);
            }
            if (binding != null)
            {
                return true;
            }
            var property = type.FindProperty(targetName);
            if (property != null)
            {
                binding = new MvxPropertyInfoTargetBinding(target, property);
                return true;
            }
            var targetEvent = type.FindEvent(targetName);
            if (targetEvent != null)
            {
                try
                {
                    binding = new MvxEventInfoTargetBinding(target, targetEvent);
                    return true;
                }
                catch (ArgumentException)
                {
                    // The event is not of the (sender, EventArgs) kind a command can be hooked to.
                }
            }
            return false;
        }

        private IMvxTargetBinding Create(Type type, object target, string targetName)
        {
            return factories.TryGetValue((type, targetName), out var factory) ? factory.CreateBinding(target, targetName) : null;
        }
    }
}
