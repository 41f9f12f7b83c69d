using System.Collections.Generic;
using DMA.Common.Enums;
using DMA.Common.Federation;

namespace DMA.Common
{
    /// <summary>
    /// Content of the QR code (JSON) with which the app is joined to a back office.
    /// </summary>
    public class QRCode
    {
        /// <summary>
        /// Code of the back office, sent with the configuration request.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Back-office product, or null for the default one.
        /// </summary>
        public Product? ProductName { get; set; }

        /// <summary>
        /// Version of the back office, checked against the app's.
        /// </summary>
        public string BOVersion { get; set; }

        /// <summary>
        /// Addresses of the back-office servers, tried in order.
        /// </summary>
        public List<QRCodeUrl> Urls { get; set; }

        /// <summary>
        /// Federated sign-in, or null when the user signs in with a password.
        /// </summary>
        public FederationInfo FederationInfo { get; set; }
    }
}
