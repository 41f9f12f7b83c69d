using System;
using System.Collections.Generic;

namespace DMA.Common.Federation
{
    /// <summary>
    /// Federated sign-in that a QR code announces: the identity provider and the back-office
    /// addresses that take its tokens.
    /// </summary>
    public class FederationInfo
    {
        /// <summary>
        /// Kind of federation, "adfs" or "oidc" in any case.
        /// </summary>
        public string FederationType { get; set; }

        /// <summary>
        /// Address of the identity provider.
        /// </summary>
        public string Authority { get; set; }

        /// <summary>
        /// Identifier of the app at the identity provider.
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Back-office addresses to which the app sends the tokens, tried in order.
        /// </summary>
        public List<Uri> Urls { get; set; }
    }
}
