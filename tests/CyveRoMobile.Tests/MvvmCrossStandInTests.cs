/*
 * Checks the MvvmCross IoC container, navigation service and messenger hub that the rest of the
 * tests rely on. Each fact builds its own MvxIoCProvider or MvxMessengerHub. The nested types are
 * fixtures. Service has three constructors, and each adds a different amount to BuildLog, which
 * shows which one the container chose. PickViewModel records its parameter and whether it was
 * initialised. RecordingPresenter keeps the show request and the closed view model instead of
 * displaying anything. SubscribeWeakly is a separate, non-inlined method so that the messenger
 * test's lambda is reachable only through the returned token.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// The MvvmCross stand-in's rules that the core's start-up and jobs rest on.
    /// </summary>
    public class MvvmCrossStandInTests
    {
        [Fact]
        public void OpenGenericRegistration_ClosedRegistrationWins()
        {
            var ioc = new MvxIoCProvider();
            // The open generic registration serves every closed IRepository<T> that has no
            // registration of its own.
            ioc.RegisterType(typeof(IRepository<>), typeof(Repository<>));
            ioc.RegisterType<IRepository<int>, IntRepository>();

            // IRepository<string> has no closed registration, so the open one builds
            // Repository<string>. IRepository<int> takes its own closed registration, which wins
            // over the open one.
            Assert.IsType<Repository<string>>(ioc.Resolve<IRepository<string>>());
            Assert.IsType<IntRepository>(ioc.Resolve<IRepository<int>>());
            // Two resolves give two distinct objects, so a plain RegisterType builds a new
            // instance each time instead of caching one.
            Assert.NotSame(ioc.Resolve<IRepository<string>>(), ioc.Resolve<IRepository<string>>());
        }

        [Fact]
        public void Singletons_LazyBuiltOnFirstResolveEagerAtOnce_WithTheMostResolvableConstructor()
        {
            var ioc = new MvxIoCProvider();
            var log = new BuildLog();
            // Only BuildLog is registered and INotRegistered never is. Service's constructors
            // therefore add 0, 1 or 100 to Count, which tells which of them the container picked.
            ioc.RegisterSingleton(log);

            // A lazy registration builds nothing yet, so Count is still 0 on the next line.
            ioc.LazyConstructAndRegisterSingleton<ILazyService, Service>();
            Assert.Equal(0, log.Count);
            // Both resolves return one instance, and Count becomes exactly 1. The object was built
            // once, through the one-argument constructor.
            Assert.Same(ioc.Resolve<ILazyService>(), ioc.Resolve<ILazyService>());
            Assert.Equal(1, log.Count);

            // An eager registration builds at once, so Count goes from 1 to 2. A value of 101
            // would mean the constructor with the unregistered parameter had been used.
            ioc.ConstructAndRegisterSingleton<IEagerService, Service>();
            Assert.Equal(2, log.Count);
        }

        [Fact]
        public async Task NavigateWithResult_PreparesInitializesAndReturnsTheCloseResult()
        {
            var ioc = new MvxIoCProvider();
            var presenter = new RecordingPresenter();
            // The presenter and the dispatcher are registered as ready instances. The loader, view
            // dispatcher and navigation service are lazy, so they are constructed at the Resolve
            // below, once every registration is in place.
            ioc.RegisterSingleton<IMvxViewPresenter>(presenter);
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(new MvxMainThreadAsyncDispatcher());
            ioc.LazyConstructAndRegisterSingleton<IMvxViewModelLoader, MvxViewModelLoader>();
            ioc.LazyConstructAndRegisterSingleton<IMvxViewDispatcher, MvxViewDispatcher>();
            ioc.LazyConstructAndRegisterSingleton<IMvxNavigationService, MvxNavigationService>();
            var navigation = ioc.Resolve<IMvxNavigationService>();

            // The string is the Prepare parameter and int is the result type. The returned task
            // completes only when the view model is closed with a result.
            var pending = navigation.Navigate<PickViewModel, string, int>("question");
            // The cast requires the presenter to have received an MvxViewModelInstanceRequest
            // carrying the already prepared view model.
            var viewModel = (PickViewModel)presenter.Shown.ViewModelInstance;
            Assert.Equal("question", viewModel.Parameter);
            Assert.False(pending.IsCompleted);

            // Close with 42 reports true and completes the pending navigation task with that
            // value.
            Assert.True(await navigation.Close(viewModel, 42));
            Assert.Equal(42, await pending);
            // Initialize awaits Task.Yield, so it finishes asynchronously. The flag is checked
            // only after both awaits.
            Assert.True(viewModel.Initialized);
            Assert.Same(viewModel, presenter.Closed);
        }

        [Fact]
        public void Messenger_DeliversWhileTheTokenIsHeldAndStopsAfterUnsubscribe()
        {
            var messenger = new MvxMessengerHub();
            var received = new List<string>();
            // A plain Subscribe, made inside a helper so that no local in this method keeps the
            // lambda alive.
            var weak = SubscribeWeakly(messenger, received);
            var onMain = messenger.SubscribeOnMainThread<PingMessage>(m => received.Add("main"));

            // A forced collection and finalisation would remove a weak subscription whose action
            // was unreachable. Here the token in weak stays in use until its Dispose below.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            // This publish must reach both handlers, adding "weak" and then "main" to the list.
            messenger.Publish(new PingMessage(this));
            // After the token is disposed and the main-thread subscription is unsubscribed, the
            // second publish adds nothing, so the list holds exactly two entries.
            weak.Dispose();
            messenger.Unsubscribe<PingMessage>(onMain);
            messenger.Publish(new PingMessage(this));

            Assert.Equal(new[] { "weak", "main" }, received);
        }

        /// <summary>
        /// Without NoInlining the closure could be created in the caller's frame and stay reachable
        /// apart from the token.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static MvxSubscriptionToken SubscribeWeakly(IMvxMessenger messenger, List<string> received)
        {
            // Built here so that only the token references the action.
            return messenger.Subscribe<PingMessage>(m => received.Add("weak"));
        }

        public interface IRepository<T>
        {
        }

        public class Repository<T> : IRepository<T>
        {
        }

        public class IntRepository : IRepository<int>
        {
        }

        public interface ILazyService
        {
        }

        public interface IEagerService
        {
        }

        /// <summary>
        /// This interface is never registered, so no constructor that needs it can be satisfied.
        /// </summary>
        public interface INotRegistered
        {
        }

        /// <summary>
        /// The single shared instance that Service's constructors write to. Count is their tally.
        /// </summary>
        public class BuildLog
        {
            public int Count { get; set; }
        }

        /// <summary>
        /// Implements both service interfaces, so one class serves the lazy registration and the
        /// eager one.
        /// </summary>
        public class Service : ILazyService, IEagerService
        {
            public Service()
            {
            }

            public Service(BuildLog log)
            {
                log.Count++;
            }

            public Service(BuildLog log, INotRegistered missing)
            {
                log.Count += 100;
            }
        }

        /// <summary>
        /// IMvxViewModel&lt;string, int&gt; makes Prepare take a string and the close result an
        /// int.
        /// </summary>
        public class PickViewModel : MvxViewModel, IMvxViewModel<string, int>
        {
            public string Parameter { get; private set; }

            public bool Initialized { get; private set; }

            public TaskCompletionSource<object> CloseCompletionSource { get; set; }

            public void Prepare(string parameter)
            {
                Parameter = parameter;
            }

            /// <summary>
            /// Task.Yield makes the Initialize task finish only after a later continuation, not
            /// synchronously.
            /// </summary>
            public override async Task Initialize()
            {
                await Task.Yield();
                Initialized = true;
            }
        }

        public class PingMessage : MvxMessage
        {
            public PingMessage(object sender) : base(sender)
            {
            }
        }

        /// <summary>
        /// Show and Close always report success, and ChangePresentation always reports false.
        /// Nothing is displayed.
        /// </summary>
        private class RecordingPresenter : IMvxViewPresenter
        {
            public MvxViewModelInstanceRequest Shown { get; private set; }

            public IMvxViewModel Closed { get; private set; }

            public Task<bool> Show(MvxViewModelRequest request)
            {
                // The cast fails if navigation sends any other request type than an instance
                // request.
                Shown = (MvxViewModelInstanceRequest)request;
                return Task.FromResult(true);
            }

            public Task<bool> ChangePresentation(MvxPresentationHint hint)
            {
                return Task.FromResult(false);
            }

            public Task<bool> Close(IMvxViewModel viewModel)
            {
                Closed = viewModel;
                return Task.FromResult(true);
            }
        }
    }
}
