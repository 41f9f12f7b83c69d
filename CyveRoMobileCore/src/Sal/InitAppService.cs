/*
 * Runs the app's startup sequence before the first screen appears. The MvvmCross start hook blocks
 * until every service has loaded its state, then navigates to MainViewModel. Loading follows a
 * fixed order, with the upgrade first and the notification flag last, so notifications are handled
 * only after configuration, user and work-order state are loaded.
 */
using MvvmCross.ViewModels;

using System.Threading.Tasks;

using DMA.Common.Enums;

using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.Sal
{
    public class InitAppService : MvxAppStart
    {
        private readonly IBackOfficeConfigService backOfficeConfigService;
        private readonly ICurrentConfigService currentConfigService;
        private readonly ICurrentUserService currentUserService;
        private readonly INewControlService newControlService;
        private readonly INotificationsService notificationService;
        private readonly IMainSettings settings;
        private readonly ITranslationsService transService;
        private readonly IUpgradeService upgradeService;
        private readonly IWorkOrderSpentTimeService workOrderSpentTimeService;

        public InitAppService(IMvxApplication mvxApplication,
                              ITranslationsService transService,
                              IBackOfficeConfigService backOfficeConfigService,
                              IMainSettings settings,
                              ICurrentUserService currentUserService,
                              INotificationsService notificationService,
                              IUpgradeService upgradeService,
                              ICurrentConfigService currentConfigService,
                              IMvxNavigationService navigationService,
                              IWorkOrderSpentTimeService workOrderSpentTimeService,
                              INewControlService newControlService)
                : base(mvxApplication, navigationService)
        {
            this.settings = settings;
            this.currentUserService = currentUserService;
            this.notificationService = notificationService;
            this.transService = transService;
            this.backOfficeConfigService = backOfficeConfigService;
            this.upgradeService = upgradeService;
            this.currentConfigService = currentConfigService;
            this.workOrderSpentTimeService = workOrderSpentTimeService;
            this.newControlService = newControlService;
        }

        /// <summary>
        /// InitializeApp runs on the thread pool and is waited on synchronously, so the wait
        /// doesn't depend on the caller's synchronization context. GetResult rethrows the original
        /// exception rather than an AggregateException, and in that case navigation is skipped.
        /// </summary>
        protected override async Task NavigateToFirstViewModel(object hint = null)
        {
            // because we are in the static void main
            Task.Run(async () => await InitializeApp()).GetAwaiter().GetResult();
            await NavigationService.Navigate<MainViewModel>();
        }

        private async Task InitializeApp()
        {
            try
            {
                // The upgrade runs before any other service reads stored data.
                await upgradeService.Upgrade();

                // On first launch translations are initialized, marked done and the default
                // language is selected; on later launches the stored translations are loaded.
                if (!settings.TranslationInitialized)
                {
                    await transService.InitTranslationsAsync();
                    settings.TranslationInitialized = true;
                    settings.CurrentLang = settings.DefaultLang.Id;
                }
                else
                {
                    await transService.LoadTranslationsAsync();
                }

                await backOfficeConfigService.LoadAsync();

                await currentConfigService.LoadAsync();

                await workOrderSpentTimeService.LoadStateAsync();

                await currentUserService.LoadAsync();

                await newControlService.LoadAsync();

                // Reached only when every load before it succeeds; if any step throws, the flag is
                // not set here and the exception propagates to NavigateToFirstViewModel.
                notificationService.CanTreatDatas = true;
            }
            catch
            {
                throw;
            }
        }
    }
}
