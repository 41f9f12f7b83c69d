// Stand-in for MvvmCross.ViewModels.MvxNavigationViewModel (MvvmCross core, MvvmCross 7 constructor).
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// View model that navigates: it holds the navigation service and a log named after its type.
    /// </summary>
    public abstract class MvxNavigationViewModel : MvxViewModel
    {
        private IMvxLog log;

        /// <summary>Keeps the log provider and the navigation service.</summary>
        protected MvxNavigationViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService)
        {
            LogProvider = logProvider;
            NavigationService = navigationService;
        }

        /// <summary>The navigation service.</summary>
        protected virtual IMvxNavigationService NavigationService { get; }

        /// <summary>The log provider.</summary>
        protected virtual IMvxLogProvider LogProvider { get; }

        /// <summary>The log named after the view model's type.</summary>
        protected virtual IMvxLog Log => log ?? (log = LogProvider.GetLogFor(GetType()));
    }
}
