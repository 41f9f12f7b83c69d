using System.Linq;
using System.Threading.Tasks;
using DMA.Common.Enums;
using DMA.Common.Errors;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// What follows an AuthenticationDenied error from the back office: the session token is
    /// dropped and the login screen opens for a forced re-authentication.
    /// </summary>
    public class CheckAuthService : ICheckAuthService
    {
        private readonly ICurrentConfigService currentConfigService;
        private readonly IDBService dbService;
        private readonly IMvxNavigationService navigationService;
        private readonly IMainSettings settings;
        private readonly object signOutLock = new object();

        public CheckAuthService(IDBService dbService, ICurrentConfigService currentConfigService, IMvxNavigationService navigationService, IMainSettings settings)
        {
            this.settings = settings;
            this.dbService = dbService;
            this.currentConfigService = currentConfigService;
            this.navigationService = navigationService;
        }

        /// <summary>
        /// On a denied authentication the calling screen is closed first when asked, then the
        /// re-authentication follows.
        /// </summary>
        public async Task<bool> CheckIsAuthenticationDenied(IMvxViewModel mvxViewModel, GMException exception, bool needCloseOnAuthDenied)
        {
            if (!IsAuthenticationDenied(exception))
                return false;

            if (needCloseOnAuthDenied && mvxViewModel != null)
                await navigationService.Close(mvxViewModel);

            await ResetAuthentication();
            return true;
        }

        public async Task<bool> CheckIsAuthenticationDenied(GMException exception)
        {
            if (!IsAuthenticationDenied(exception))
                return false;

            await ResetAuthentication();
            return true;
        }

        private static bool IsAuthenticationDenied(GMException exception)
        {
            return exception?.Error?.ErrorType == GmErrorType.AuthenticationDenied;
        }

        /// <summary>
        /// The first refusal ends the session: the user is no longer connected, as at logout but
        /// with the data kept, so the login screen's own connection check does not ask the back
        /// office again and later refusals open no other login screen. MX and OM configs hold the
        /// session token given at login, so it is blanked on every config; an MM config keeps the
        /// token of its QR code, which its login needs. The check and the sign-out are one step, so
        /// of refusals that arrive together only the first goes on.
        /// </summary>
        private async Task ResetAuthentication()
        {
            lock (signOutLock)
            {
                if (!settings.UserConnected)
                    return;
                settings.UserConnected = false;
            }

            var configs = await dbService.GetItemsAsync<Config>();
            var sessionConfigs = configs.Where(x => x.ProductName == Product.MX || x.ProductName == Product.OM).ToList();
            if (sessionConfigs.Count > 0)
            {
                foreach (var config in sessionConfigs)
                    config.Token = string.Empty;
                await dbService.SaveItemsAsync(sessionConfigs);
                await currentConfigService.LoadAsync();
            }

            await navigationService.Navigate<UserConnectionViewModel, bool>(true);
        }
    }
}
