// Stand-in for MvvmCross.ViewModels.MvxApplication (MvvmCross core).
using System.Threading.Tasks;
using MvvmCross.IoC;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Application base: nothing to do unless overridden.
    /// </summary>
    public abstract class MvxApplication : IMvxApplication
    {
        /// <inheritdoc />
        public virtual void Initialize()
        {
        }

        /// <inheritdoc />
        public virtual Task Startup()
        {
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public virtual void Reset()
        {
        }

        /// <summary>
        /// Registers the app start as a lazy singleton: it is built, with its dependencies, when
        /// the platform resolves IMvxAppStart.
        /// </summary>
        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart
        {
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart, TMvxAppStart>();
        }
    }
}
