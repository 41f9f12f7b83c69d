// Stand-in for MvvmCross.IoC.IMvxIoCProvider (MvvmCross core): the container contract the project calls.
using System;

namespace MvvmCross.IoC
{
    /// <summary>
    /// Registers how types are built and builds them with constructor injection.
    /// </summary>
    public interface IMvxIoCProvider
    {
        /// <summary>True when T (or its open generic definition) is registered.</summary>
        bool CanResolve<T>() where T : class;

        /// <summary>True when the type (or its open generic definition) is registered.</summary>
        bool CanResolve(Type type);

        /// <summary>Returns the registered instance or a new one; throws when nothing is registered.</summary>
        T Resolve<T>() where T : class;

        /// <summary>Returns the registered instance or a new one; throws when nothing is registered.</summary>
        object Resolve(Type type);

        /// <summary>Resolves T when it is registered; false otherwise.</summary>
        bool TryResolve<T>(out T resolved) where T : class;

        /// <summary>Resolves the type when it is registered; false otherwise.</summary>
        bool TryResolve(Type type, out object resolved);

        /// <summary>Builds a new T through the constructor whose parameters can be resolved.</summary>
        T IoCConstruct<T>() where T : class;

        /// <summary>Builds a new instance through the constructor whose parameters can be resolved.</summary>
        object IoCConstruct(Type type);

        /// <summary>Each resolve of TFrom builds a new TTo.</summary>
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;

        /// <summary>Each resolve of tFrom builds a new tTo; open generic definitions map every closed form.</summary>
        void RegisterType(Type tFrom, Type tTo);

        /// <summary>Every resolve of TInterface returns this instance.</summary>
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;

        /// <summary>The first resolve of TInterface runs the constructor; later ones return its result.</summary>
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;

        /// <summary>Every resolve of the type returns this instance.</summary>
        void RegisterSingleton(Type tInterface, object theObject);

        /// <summary>The first resolve of the type runs the constructor; later ones return its result.</summary>
        void RegisterSingleton(Type tInterface, Func<object> theConstructor);
    }
}
