using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    /// <summary>
    /// Screen opened with a TParameter that gives back a TResult when it closes; the screen itself
    /// takes the parameter and holds the pending result.
    /// </summary>
    public abstract class LifeViewModel<TParameter, TResult> : LifeViewModel, IMvxViewModel<TParameter, TResult>
    {
        protected LifeViewModel(
            ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            MvvmCross.Navigation.IMvxNavigationService navigationService,
            MvvmCross.Logging.IMvxLogProvider mvxLogProvider,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            INewControlService newControlService)
            : base(
                  checkAuthService,
                  progressView,
                  messDial,
                  transService,
                  backOfficeConfigService,
                  navigationService,
                  mvxLogProvider,
                  cultureAndGlobalizationService,
                  newControlService)
        {
        }

        /// <summary>
        /// Completed with the result when the screen closes.
        /// </summary>
        public abstract TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// Receives the navigation parameter before the screen is initialised.
        /// </summary>
        public abstract void Prepare(TParameter parameter);
    }
}
