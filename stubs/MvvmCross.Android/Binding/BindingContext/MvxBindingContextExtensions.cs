// Part of the MvvmCross binding stand-in: makes the bindings of a target in a binding context (what MvvmCross'
// binder does for a view's binding text).
using System.Collections.Generic;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Parse;
using MvvmCross.Converters;

namespace MvvmCross.Binding.BindingContext
{
    /// <summary>
    /// Binds targets in a context, with the target-binding registry and converters of the global container.
    /// </summary>
    public static class MvxBindingContextExtensions
    {
        /// <summary>Parses the binding text and binds the target; each binding starts with the context's data context.</summary>
        public static IList<IMvxUpdateableBinding> Bind(this IMvxBindingContext context, object target, string bindingText)
        {
            MvxValueConverterRegistry converters = null;
            Mvx.IoCProvider?.TryResolve(out converters);
            var made = new List<IMvxUpdateableBinding>();
            IList<MvxBindingDescription> descriptions;
            try
            {
                descriptions = MvxBindingParser.Parse(bindingText, converters);
            }
            catch (System.Exception e)
            {
                MvxBindingLog.Error(e, $"Binding '{bindingText}' of {target?.GetType().Name} cannot be read");
                return made;
            }
            foreach (var description in descriptions)
            {
                made.Add(context.Bind(target, description));
            }
            return made;
        }

        /// <summary>Binds the target as described, starting with the context's data context.</summary>
        public static IMvxUpdateableBinding Bind(this IMvxBindingContext context, object target, MvxBindingDescription description)
        {
            IMvxTargetBindingFactoryRegistry registry = null;
            Mvx.IoCProvider?.TryResolve(out registry);
            var binding = new MvxFullBinding(target, description, registry);
            context.RegisterBinding(target, binding);
            binding.DataContext = context.DataContext;
            return binding;
        }
    }
}
