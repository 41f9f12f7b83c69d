// Stand-in for MvvmCross.Views.MvxViewsContainer with its view-model lookup filler (MvvmCross core): which view
// shows which view model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Binding.Extensions;
using MvvmCross.ViewModels;

namespace MvvmCross.Views
{
    /// <summary>
    /// View type by view model type. Filled from assemblies: each concrete IMvxView class is the view of
    /// the type of its (nearest declared) ViewModel property, when that type is a concrete view model. A
    /// view model with several views keeps the first one the platform can present (e.g. an activity
    /// rather than a page fragment of a pager), else the first one found.
    /// </summary>
    public class MvxViewsContainer
    {
        private readonly Dictionary<Type, KeyValuePair<Type, bool>> views = new Dictionary<Type, KeyValuePair<Type, bool>>();

        /// <summary>Registers the view of the view model type, unless it has one that is presentable or this one is not.</summary>
        public void Add(Type viewModelType, Type viewType, bool presentable = true)
        {
            lock (views)
            {
                if (!views.TryGetValue(viewModelType, out var existing) || (presentable && !existing.Value))
                {
                    views[viewModelType] = new KeyValuePair<Type, bool>(viewType, presentable);
                }
            }
        }

        /// <summary>Registers the views found in the assemblies; presentable tells the views the platform can show by themselves.</summary>
        public void Fill(IEnumerable<Assembly> assemblies, Func<Type, bool> presentable)
        {
            foreach (var type in assemblies.Distinct().SelectMany(ExportedTypes))
            {
                if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters || !typeof(IMvxView).IsAssignableFrom(type))
                {
                    continue;
                }
                var viewModelType = GetViewModelType(type);
                if (viewModelType != null)
                {
                    Add(viewModelType, type, presentable(type));
                }
            }
        }

        /// <summary>The view of the view model type (or of its nearest base type that has one); throws when none.</summary>
        public Type GetViewType(Type viewModelType)
        {
            lock (views)
            {
                for (var current = viewModelType; current != null; current = current.BaseType)
                {
                    if (views.TryGetValue(current, out var view))
                    {
                        return view.Key;
                    }
                }
            }
            throw new KeyNotFoundException($"No view found for {viewModelType.FullName}");
        }

        /// <summary>The view model type a view shows (its ViewModel property's type); null when it names none.</summary>
        public static Type GetViewModelType(Type viewType)
        {
            var property = viewType.FindProperty("ViewModel");
            var type = property?.PropertyType;
            if (type == null || type.IsInterface || type.IsAbstract || !typeof(IMvxViewModel).IsAssignableFrom(type))
            {
                return null;
            }
            return type;
        }

        private static IEnumerable<Type> ExportedTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
