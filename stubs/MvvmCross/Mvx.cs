// Stand-in for MvvmCross.Mvx (MvvmCross core): the static entry point to the global IoC container.
using MvvmCross.IoC;

namespace MvvmCross
{
    /// <summary>
    /// Static access to the container that the setup created (MvxIoCProvider.Initialize).
    /// </summary>
    public static class Mvx
    {
        private static volatile IMvxIoCProvider ioCProvider;

        /// <summary>
        /// The global container; null until a container has been initialized.
        /// </summary>
        public static IMvxIoCProvider IoCProvider
        {
            get { return ioCProvider; }
            internal set { ioCProvider = value; }
        }
    }
}
