// Stand-in for MvvmCross.IoC.MvxIoCContainerExtensions (MvvmCross core): the singleton registration helpers.
using System;

namespace MvvmCross.IoC
{
    /// <summary>
    /// Lazy and eager singleton registrations built on IMvxIoCProvider.
    /// </summary>
    public static class MvxIoCContainerExtensions
    {
        /// <summary>
        /// TType is built on the first resolve of TInterface; that instance is then shared.
        /// </summary>
        public static void LazyConstructAndRegisterSingleton<TInterface, TType>(this IMvxIoCProvider ioc)
            where TInterface : class
            where TType : class, TInterface
        {
            ioc.RegisterSingleton<TInterface>(() => ioc.IoCConstruct<TType>());
        }

        /// <summary>
        /// The constructor runs on the first resolve of TInterface; its result is then shared.
        /// </summary>
        public static void LazyConstructAndRegisterSingleton<TInterface>(this IMvxIoCProvider ioc, Func<TInterface> constructor)
            where TInterface : class
        {
            ioc.RegisterSingleton(constructor);
        }

        /// <summary>
        /// Builds TType now (its dependencies must already be registered) and registers it.
        /// </summary>
        public static TType ConstructAndRegisterSingleton<TInterface, TType>(this IMvxIoCProvider ioc)
            where TInterface : class
            where TType : class, TInterface
        {
            var instance = ioc.IoCConstruct<TType>();
            ioc.RegisterSingleton<TInterface>(instance);
            return instance;
        }
    }
}
