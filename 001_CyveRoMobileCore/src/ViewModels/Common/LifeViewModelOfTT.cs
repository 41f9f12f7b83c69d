using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    /// <summary>
    /// Screen opened with a TParameter that gives back a TResult when it closes; the screen itself
    /// declares how it takes the parameter and completes the result.
    /// </summary>
    public abstract class LifeViewModel<TParameter, TResult> : LifeViewModel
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
    }
}
