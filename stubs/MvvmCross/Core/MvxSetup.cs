// Stand-in for MvvmCross.Core.MvxSetup (MvvmCross core): the platform-neutral part of the start-up pipeline.
using System.Threading;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Core
{
    /// <summary>
    /// Start-up in two steps. Primary: a new global container, logging (ILoggerFactory,
    /// ILoggerProvider, the MvvmCross 7 IMvxLogProvider), the main-thread dispatcher, then
    /// InitializeFirstChance. Secondary: messenger, view-model loader, view dispatcher, navigation,
    /// the presenter, the application (registered, then Initialize), then InitializeLastChance.
    /// A registration made later replaces one made here.
    /// </summary>
    public abstract class MvxSetup
    {
        /// <summary>Runs the first step; the container exists afterwards.</summary>
        public virtual void InitializePrimary()
        {
            var iocProvider = MvxIoCProvider.Initialize();
            var loggerFactory = CreateLogFactory() ?? NullLoggerFactory.Instance;
            iocProvider.RegisterSingleton<ILoggerFactory>(loggerFactory);
            var loggerProvider = CreateLogProvider();
            if (loggerProvider != null)
            {
                iocProvider.RegisterSingleton<ILoggerProvider>(loggerProvider);
            }
            iocProvider.LazyConstructAndRegisterSingleton<IMvxLogProvider, MvxLogProvider>();
            iocProvider.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(CreateMainThreadDispatcher(loggerFactory));
            InitializeFirstChance(iocProvider);
        }

        /// <summary>Runs the second step; the application is initialized afterwards.</summary>
        public virtual void InitializeSecondary()
        {
            var iocProvider = Mvx.IoCProvider;
            iocProvider.LazyConstructAndRegisterSingleton<IMvxMessenger, MvxMessengerHub>();
            iocProvider.LazyConstructAndRegisterSingleton<IMvxViewModelLoader, MvxViewModelLoader>();
            iocProvider.LazyConstructAndRegisterSingleton<IMvxViewDispatcher, MvxViewDispatcher>();
            iocProvider.LazyConstructAndRegisterSingleton<IMvxNavigationService, MvxNavigationService>();
            iocProvider.RegisterSingleton<IMvxViewPresenter>(CreateViewPresenter());
            var application = CreateApp(iocProvider);
            iocProvider.RegisterSingleton<IMvxApplication>(application);
            application.Initialize();
            InitializeLastChance(iocProvider);
        }

        /// <summary>The logger factory registered as ILoggerFactory (null: logs are dropped).</summary>
        protected abstract ILoggerFactory CreateLogFactory();

        /// <summary>The logger provider registered as ILoggerProvider (null: none).</summary>
        protected abstract ILoggerProvider CreateLogProvider();

        /// <summary>The presenter that shows the views.</summary>
        protected abstract IMvxViewPresenter CreateViewPresenter();

        /// <summary>The application object.</summary>
        protected abstract IMvxApplication CreateApp(IMvxIoCProvider iocProvider);

        /// <summary>
        /// The main-thread dispatcher; by default over the synchronization context of the thread
        /// running the setup (inline when it has none).
        /// </summary>
        protected virtual IMvxMainThreadAsyncDispatcher CreateMainThreadDispatcher(ILoggerFactory loggerFactory)
        {
            return new MvxMainThreadAsyncDispatcher(SynchronizationContext.Current, loggerFactory.CreateLogger(nameof(MvxMainThreadAsyncDispatcher)));
        }

        /// <summary>Platform registrations, right after logging and the dispatcher.</summary>
        protected virtual void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
        }

        /// <summary>Registrations after the application's Initialize.</summary>
        protected virtual void InitializeLastChance(IMvxIoCProvider iocProvider)
        {
        }
    }
}
