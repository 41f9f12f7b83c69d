// Stand-in for MvvmCross' layout view-type resolvers (MvvmCross.Platforms.Android.Binding.Binders.ViewTypeResolvers):
// which class a layout element names.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Views;

namespace MvvmCross.Platforms.Android.Binding
{
    /// <summary>
    /// Resolves "abbreviation.Name" through the namespace abbreviations, a full class name of the view
    /// assemblies, and a plain name of a class in an abbreviated namespace. Other names (Android's own,
    /// e.g. "LinearLayout" or "androidx.appcompat.widget.Toolbar") are left to the inflater.
    /// </summary>
    public class MvxViewTypeResolver
    {
        private readonly Assembly[] assemblies;
        private readonly Dictionary<string, string> abbreviations;
        private readonly ConcurrentDictionary<string, Type> resolved = new ConcurrentDictionary<string, Type>();

        /// <summary>A resolver over the assemblies with the abbreviations (prefix to namespace).</summary>
        public MvxViewTypeResolver(IEnumerable<Assembly> assemblies, IDictionary<string, string> abbreviations)
        {
            this.assemblies = assemblies.Distinct().ToArray();
            this.abbreviations = new Dictionary<string, string>(abbreviations);
        }

        /// <summary>The view class the element name stands for; null when the inflater should resolve it.</summary>
        public Type Resolve(string name)
        {
            return resolved.GetOrAdd(name, Find);
        }

        private Type Find(string name)
        {
            var dot = name.IndexOf('.');
            if (dot > 0 && abbreviations.TryGetValue(name.Substring(0, dot), out var abbreviated))
            {
                return FindFullName(abbreviated + name.Substring(dot));
            }
            if (dot > 0)
            {
                return FindFullName(name);
            }
            return abbreviations.Values.Select(ns => FindFullName(ns + "." + name)).FirstOrDefault(t => t != null);
        }

        private Type FindFullName(string fullName)
        {
            return assemblies.Select(a => a.GetType(fullName, false)).FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t) && !t.IsAbstract);
        }
    }
}
