// Stand-in for MvvmCross.ViewModels.MvxAppStart<TViewModel> (MvvmCross core).
using System.Threading.Tasks;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// App start that shows TViewModel first.
    /// </summary>
    public class MvxAppStart<TViewModel> : MvxAppStart where TViewModel : IMvxViewModel
    {
        /// <summary>Keeps the application and the navigation service.</summary>
        public MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
            : base(application, navigationService)
        {
        }

        /// <inheritdoc />
        protected override Task NavigateToFirstViewModel(object hint = null)
        {
            return NavigationService.Navigate<TViewModel>();
        }
    }
}
