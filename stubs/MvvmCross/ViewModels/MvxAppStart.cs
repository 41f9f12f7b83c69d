// Stand-in for MvvmCross.ViewModels.MvxAppStart (MvvmCross core).
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// App start base: the first StartAsync runs the application's Startup and then
    /// NavigateToFirstViewModel; later calls do nothing until ResetStart.
    /// </summary>
    public abstract class MvxAppStart : IMvxAppStart
    {
        private int startHasCommenced;

        /// <summary>Keeps the application and the navigation service.</summary>
        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            Application = application;
            NavigationService = navigationService;
        }

        /// <summary>The application.</summary>
        protected IMvxApplication Application { get; }

        /// <summary>The navigation service.</summary>
        protected IMvxNavigationService NavigationService { get; }

        /// <inheritdoc />
        public virtual bool IsStarted => Volatile.Read(ref startHasCommenced) != 0;

        /// <inheritdoc />
        public async Task StartAsync(object hint = null)
        {
            if (Interlocked.CompareExchange(ref startHasCommenced, 1, 0) == 1)
            {
                return;
            }
            await Application.Startup();
            await NavigateToFirstViewModel(hint);
        }

        /// <inheritdoc />
        public virtual void ResetStart()
        {
            Application.Reset();
            Interlocked.Exchange(ref startHasCommenced, 0);
        }

        /// <summary>Shows the first view model.</summary>
        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }
}
