// Stand-in for MvvmCross' value converter registry and its filler (MvvmCross.Converters): converters are found by
// name in bindings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MvvmCross.Converters
{
    /// <summary>
    /// Converters by name. Filled from assemblies: every public, concrete IMvxValueConverter class is
    /// registered under its class name less a "ValueConverter" (else "Converter") suffix.
    /// </summary>
    public class MvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> converters = new Dictionary<string, IMvxValueConverter>();

        /// <summary>Registers (or replaces) the converter under the name.</summary>
        public void AddOrOverwrite(string name, IMvxValueConverter converter)
        {
            lock (converters)
            {
                converters[name] = converter;
            }
        }

        /// <summary>The converter of that name, or null.</summary>
        public IMvxValueConverter Find(string name)
        {
            lock (converters)
            {
                return name != null && converters.TryGetValue(name, out var converter) ? converter : null;
            }
        }

        /// <summary>Registers the converter classes of the assemblies, built through the container.</summary>
        public void Fill(IEnumerable<Assembly> assemblies)
        {
            foreach (var type in assemblies.Distinct().SelectMany(a => a.GetExportedTypes()))
            {
                if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters || !typeof(IMvxValueConverter).IsAssignableFrom(type))
                {
                    continue;
                }
                IMvxValueConverter converter;
                try
                {
                    converter = Mvx.IoCProvider != null ? (IMvxValueConverter)Mvx.IoCProvider.IoCConstruct(type) : (IMvxValueConverter)Activator.CreateInstance(type);
                }
                catch (Exception e)
                {
                    Binding.MvxBindingLog.Error(e, $"Converter {type.FullName} cannot be built");
                    continue;
                }
                AddOrOverwrite(NameOf(type), converter);
            }
        }

        /// <summary>The name a converter class is registered under.</summary>
        public static string NameOf(Type converterType)
        {
            var name = converterType.Name;
            foreach (var suffix in new[] { "ValueConverter", "Converter" })
            {
                if (name.EndsWith(suffix, StringComparison.Ordinal) && name.Length > suffix.Length)
                {
                    return name.Substring(0, name.Length - suffix.Length);
                }
            }
            return name;
        }
    }
}
