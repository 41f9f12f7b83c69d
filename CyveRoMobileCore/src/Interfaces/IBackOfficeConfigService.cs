/*
 * Contract managing back-office configurations: a ConfList with a CurrentConfig, selection by name
 * or automatic choice, updates from a QR code, a ConfigWanted preset or a list received on user
 * connection, plus user authentication, disconnection and push token update.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal;
using DMA.Common;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IBackOfficeConfigService
    {
        IEnumerable<Config> ConfList { get; }

        Config CurrentConfig { get; }

        bool AuthenticateByLogOn();

        Task AuthenticateFederatedUser(CancellationToken cancellationToken);

        Task AuthenticateUser(AuthenticationContext authenticationContext, CancellationToken cancellationToken);

        Task ChooseConfigAsync(string name);

        Task<Config> ChooseConfigAutoAsync();

        Task<bool> DisconnectUserAsync();

        /// <summary>
        /// Synchronous QR code check, beside the async UpdateConfigAsync(QRCode,
        /// CancellationToken).
        /// </summary>
        bool IsValidQRCode(QRCode qrCode);

        Task LoadAsync();

        Task<bool> UpdateConfigAsync(QRCode qrCode, CancellationToken cancellationToken);

        /// <summary>
        /// Preset overload; both UpdateConfigAsync forms return Task&lt;bool&gt; and take a
        /// CancellationToken.
        /// </summary>
        Task<bool> UpdateConfigAsync(ConfigWanted conf, CancellationToken cancellationToken);

        Task UpdateConfigsFromUserConnection(List<Config> newList);

        Task<bool> UpdatePushToken(string pushToken);
    }
}
