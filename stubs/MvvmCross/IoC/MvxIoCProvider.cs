// Stand-in for MvvmCross.IoC.MvxIoCProvider / MvxIoCContainer (MvvmCross core): a thread-safe container with
// constructor injection, open generic registrations and lazy singletons.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace MvvmCross.IoC
{
    /// <summary>
    /// Container: the last registration of a type wins, a closed registration wins over the open
    /// generic one, and constructors are chosen by how many of their parameters can be resolved.
    /// </summary>
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private readonly object locker = new object();
        private readonly Dictionary<Type, Func<object>> resolvers = new Dictionary<Type, Func<object>>();
        private readonly Dictionary<Type, Type> openGenerics = new Dictionary<Type, Type>();

        /// <summary>
        /// Creates an empty container that resolves itself as IMvxIoCProvider.
        /// </summary>
        public MvxIoCProvider()
        {
            RegisterSingleton<IMvxIoCProvider>(this);
        }

        /// <summary>
        /// Creates a new container and makes it the global Mvx.IoCProvider.
        /// </summary>
        public static IMvxIoCProvider Initialize()
        {
            // This stub builds a new, empty container on every call and makes it the global
            // Mvx.IoCProvider, dropping all earlier registrations; MvvmCross instead returns the
            // provider that already exists when Initialize has been called before.
            var provider = new MvxIoCProvider();
            Mvx.IoCProvider = provider;
            return provider;
        }

        /// <inheritdoc />
        public bool CanResolve<T>() where T : class
        {
            return CanResolve(typeof(T));
        }

        /// <inheritdoc />
        public bool CanResolve(Type type)
        {
            return FindResolver(type) != null;
        }

        /// <inheritdoc />
        public T Resolve<T>() where T : class
        {
            return (T)Resolve(typeof(T));
        }

        /// <inheritdoc />
        public object Resolve(Type type)
        {
            var resolver = FindResolver(type);
            if (resolver == null)
            {
                throw new MvxIoCResolveException($"Failed to resolve type {type.FullName}: it is not registered");
            }
            return resolver();
        }

        /// <inheritdoc />
        public bool TryResolve<T>(out T resolved) where T : class
        {
            var found = TryResolve(typeof(T), out var value);
            resolved = (T)value;
            return found;
        }

        /// <inheritdoc />
        public bool TryResolve(Type type, out object resolved)
        {
            var resolver = FindResolver(type);
            resolved = resolver?.Invoke();
            return resolver != null;
        }

        /// <inheritdoc />
        public T IoCConstruct<T>() where T : class
        {
            return (T)IoCConstruct(typeof(T));
        }

        /// <inheritdoc />
        public object IoCConstruct(Type type)
        {
            var constructors = type.IsAbstract ? new ConstructorInfo[0] : type.GetConstructors(BindingFlags.Public | BindingFlags.Instance);
            // Most parameters first; the first constructor whose parameters all resolve (or are optional) is used.
            foreach (var constructor in constructors.OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                if (!parameters.All(p => p.IsOptional || CanResolve(p.ParameterType)))
                {
                    continue;
                }
                var arguments = parameters.Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : Type.Missing).ToArray();
                try
                {
                    return constructor.Invoke(arguments);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            var missing = constructors.SelectMany(c => c.GetParameters()).Where(p => !p.IsOptional && !CanResolve(p.ParameterType))
                                      .Select(p => p.ParameterType.Name).Distinct();
            throw new MvxIoCResolveException($"Failed to construct {type.FullName}: no public constructor can be satisfied (unresolved: {string.Join(", ", missing)})");
        }

        /// <inheritdoc />
        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
        {
            RegisterType(typeof(TFrom), typeof(TTo));
        }

        /// <inheritdoc />
        public void RegisterType(Type tFrom, Type tTo)
        {
            lock (locker)
            {
                if (tFrom.IsGenericTypeDefinition)
                {
                    openGenerics[tFrom] = tTo;
                }
                else
                {
                    resolvers[tFrom] = () => IoCConstruct(tTo);
                }
            }
        }

        /// <inheritdoc />
        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), theObject);
        }

        /// <inheritdoc />
        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), () => theConstructor());
        }

        /// <inheritdoc />
        public void RegisterSingleton(Type tInterface, object theObject)
        {
            lock (locker)
            {
                resolvers[tInterface] = () => theObject;
            }
        }

        /// <inheritdoc />
        public void RegisterSingleton(Type tInterface, Func<object> theConstructor)
        {
            var singleton = new LazySingleton(theConstructor, tInterface);
            lock (locker)
            {
                resolvers[tInterface] = singleton.Get;
            }
        }

        private Func<object> FindResolver(Type type)
        {
            lock (locker)
            {
                if (resolvers.TryGetValue(type, out var resolver))
                {
                    return resolver;
                }
                if (type.IsGenericType && !type.IsGenericTypeDefinition
                    && openGenerics.TryGetValue(type.GetGenericTypeDefinition(), out var openImplementation))
                {
                    var closed = openImplementation.MakeGenericType(type.GetGenericArguments());
                    return () => IoCConstruct(closed);
                }
                return null;
            }
        }

        /// <summary>
        /// Builds its instance once, on the first Get; a failed build is not kept, so a later Get retries.
        /// </summary>
        private sealed class LazySingleton
        {
            private readonly Func<object> constructor;
            private readonly Type registeredType;
            private readonly object gate = new object();
            private volatile bool built;
            private bool building;
            private object instance;

            public LazySingleton(Func<object> constructor, Type registeredType)
            {
                this.constructor = constructor;
                this.registeredType = registeredType;
            }

            public object Get()
            {
                if (built)
                {
                    return instance;
                }
                lock (gate)
                {
                    if (built)
                    {
                        return instance;
                    }
                    if (building)
                    {
                        throw new MvxIoCResolveException($"Circular dependency while building the singleton {registeredType.FullName}");
                    }
                    building = true;
                    try
                    {
                        instance = constructor();
                        built = true;
                    }
                    finally
                    {
                        building = false;
                    }
                    return instance;
                }
            }
        }
    }
}
