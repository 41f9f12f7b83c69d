/*
 * Abstract base for screens that can open the menu. It adds one action, ShowMenu, on top of the
 * visibility tracking inherited from LifeViewModel. It offers only the constructor that takes an
 * MvvmCross log provider and passes each service straight to the base.
 */
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross;
using MvvmCross.Logging;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.ViewModels.Assets;
using DMA.Common.Enums;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    /// <summary>
    /// Viewmodel container of the menu (used by new navigation)
    /// </summary>
    public abstract class MenuContainerViewModel : LifeViewModel
    {

        #region Constructeurs

        /// <summary>
        /// Subclasses must use the MvvmCross logging form, since the Microsoft.Extensions.Logging
        /// constructor of LifeViewModel is not exposed here.
        /// </summary>
        protected MenuContainerViewModel(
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
        #endregion

        /// <summary>
        /// Function called to open the menu view
        /// </summary>
        public void ShowMenu()
        {
            // Navigates to MenuViewModel without parameters; the returned task is discarded, so
            // ShowMenu returns before navigation completes.
            NavigationService.Navigate<MenuViewModel>();
        }
    }
}
