/*
 * Chooses the first screen from the main settings. When the network is initialized and a user is
 * connected, it goes to the home screen. When only the network is initialized, it goes to the
 * connection screen. Otherwise it goes to the back-office screen. Before opening home, it asks the
 * scheduler for asset, work request and work order syncs, each one only when its control or a
 * document right allows it, and passes the view model's type name as the requester. ShowMenu
 * simply opens the menu.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Sal.Scheduler;
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RightDocumentTypes = DMA.Common.Enums.RightDocumentTypes;

namespace CyveRo.Mobile.Core.ViewModels
{
    public class MainViewModel : BaseViewModel
    {
        readonly ICurrentUserService currentUserService;
        readonly INewControlService newControlService;
        readonly ISchedulerService schedulerService;
        readonly IMainSettings settings;

        public MainViewModel(ICheckAuthService checkAuthService, IProgressView progressView, IMessageDialog messDial,
            ITranslationsService transService, IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService, IMvxLogProvider mvxLogProvider, IMainSettings settings,
            ICurrentUserService currentuserservice, ICultureAndGlobalizationService cultureAndGlobalizationService,
            INewControlService newControlService, ISchedulerService schedulerService)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService,
                mvxLogProvider, cultureAndGlobalizationService, newControlService)
        {
            this.settings = settings;
            currentUserService = currentuserservice;
            this.newControlService = newControlService;
            this.schedulerService = schedulerService;
        }

        public string UserCode => currentUserService.UserCode;

        public string UserId => settings.UserId;

        public void ShowHome()
        {
            if (settings.NetworkInitialized && settings.UserConnected)
            {
                // Asset sync depends on the asset count control being visible, or on a shared
                // equipment-consult right of at least document-consult level. The two other syncs
                // instead check whether their count control is enabled.
                if (newControlService.GetControlInfoGeneral(ControlIdentifier.AssetListCount)
                        .Visible || newControlService.IsSharedRightDocumentEqualOrMore(
                        RightDocumentCode.EquipmentConsult,
                        RightDocumentTypes.DocumentConsult))
                    schedulerService.RequestSync(AsyncWorkType.AssetSync, null, GetType().Name);
                if (newControlService.GetControlInfoGeneral(ControlIdentifier.ActionRequestCount).Enabled)
                    schedulerService.RequestSync(AsyncWorkType.WorkRequestSync, null, GetType().Name);
                if (newControlService.GetControlInfoGeneral(ControlIdentifier.WorkOrderCount).Enabled)
                    schedulerService.RequestSync(AsyncWorkType.WorkOrderSync, null, GetType().Name);
                // The sync requests are made before navigating, and the navigation task is not
                // awaited.
                NavigationService.Navigate<HomeViewModel>();
            }
            else if (settings.NetworkInitialized)
            {
                // The network is set up but no user is connected, so the login step comes next.
                NavigationService.Navigate<UserConnectionViewModel>();
            }
            else
            {
                // Reached whenever the network is not initialized, whatever the user state.
                NavigationService.Navigate<BackOfficeViewModel>();
            }
        }

        public void ShowMenu()
        {
            NavigationService.Navigate<MenuViewModel>();
        }
    }
}
