namespace DMA.Common.Format
{
    /// <summary>
    /// Sign-in with the tokens of a federated identity provider; Auth holds the identity token.
    /// </summary>
    public class WebApiAuthFederationRequestMessage : WebApiAuthRequestMessage
    {
        /// <summary>
        /// Culture of the device.
        /// </summary>
        public string Locale { get; set; }

        /// <summary>
        /// Access token of the provider (OpenID Connect only).
        /// </summary>
        public string AccessToken { get; set; }
    }
}
