using CyveRo.Mobile.Core.Exceptions;
using MvvmCross.ViewModels;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Both overloads return true when the authentication is denied, so callers should stop their
    /// current action on true.
    /// </summary>
    public interface ICheckAuthService
    {
        /// <summary>
        /// Check si le token est expiré, suppression du token si tel est le cas
        /// </summary>
        /// <returns>true si le token n'est plus valide</returns>
        Task<bool> CheckIsAuthenticationDenied(IMvxViewModel mvxViewModel, GMException exception, bool needCloseOnAuthDenied);

        /// <summary>
        /// Check si le token est expiré, suppression du token si tel est le cas
        /// </summary>
        /// <returns>true si le token n'est plus valide</returns>
        Task<bool> CheckIsAuthenticationDenied(GMException exception);
    }
}
