/*
 * Base for screen view models that tracks whether the view is on screen. IsVisible starts false,
 * becomes true after ViewAppeared and false again after ViewDisappeared, each time after the base
 * lifecycle handler has run. Two constructors pass the same services to BaseViewModel: one takes
 * an MvvmCross log provider, the other a Microsoft.Extensions.Logging provider plus an IoC
 * provider. Subclasses may override GetScreen to report their own screen; by default it is
 * AppScreen.General.
 */
using CrossConnectivity = DMA.Common.CrossConnectivity;
using DMA.Common.Interfaces;
using DMA.Common.Connectivity;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Exceptions;
using CyveRo.Mobile.Core.Exceptions;
using DMA.Common.Enums;
using Internet = DMA.Common.CrossConnectivity.IInternetConnectivityService;
using DMA.Common;
using MvvmCross.Logging;
using MvvmCross.Localization;
using MvvmCross.Commands;
using MvvmCross.Binding.Localization;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    /// <summary>
    /// Viewmodel wich have functionalities for all viewmodels wich are a ui
    /// </summary>
    public abstract class LifeViewModel :
        BaseViewModel,
        IMobileViewModelProperties
    {
        #region Constructeurs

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
       
            // Starts hidden until the first ViewAppeared.
            this.IsVisible = false;
        }

        /// <summary>
        /// Form of the screens that log through Microsoft.Extensions.Logging and build their
        /// children through the given container.
        /// </summary>
        protected LifeViewModel(
            ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            MvvmCross.Navigation.IMvxNavigationService navigationService,
            Microsoft.Extensions.Logging.ILoggerProvider loggerProvider,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            INewControlService newControlService,
            MvvmCross.IoC.IMvxIoCProvider mvxIoCProvider)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService,
                  loggerProvider, cultureAndGlobalizationService, newControlService, mvxIoCProvider)
        {
            // Same initial state as the other constructor.
            this.IsVisible = false;
        }

        #endregion

        #region IViewModel implementation 
        /// <summary>
        /// The private setter means only this class's constructors and its ViewAppeared and
        /// ViewDisappeared overrides change it, and a change raises no property notification by
        /// itself.
        /// </summary>
        public bool IsVisible { get; private set; }

        #endregion

        /// <summary>
        /// Get the screen (view.AppScreen)
        /// </summary>
        /// <returns></returns>
        public virtual AppScreen GetScreen()
        {
            // Default screen for view models that do not override this.
            return AppScreen.General;
        }

        public override void ViewAppeared()
        {
            // The base handler runs first, so code it triggers still sees IsVisible as false.
            base.ViewAppeared();
            this.IsVisible = true;
        }

        public override void ViewDisappeared()
        {
            // Likewise, the base handler still sees IsVisible as true while the view is leaving.
            base.ViewDisappeared();
            this.IsVisible = false;
        }
    }
}
