namespace DMA.Common.Federation
{
    /// <summary>
    /// Sign-in through OpenID Connect.
    /// </summary>
    public class OidcInfo : FederationInfo
    {
        /// <summary>
        /// Scope asked on top of "openid email profile".
        /// </summary>
        public string Scope { get; set; }

        /// <summary>
        /// True to skip the checks of the provider's discovery endpoints.
        /// </summary>
        public bool DisableEndPointValidation { get; set; }

        /// <summary>
        /// True once the user signed in, until the app disconnects.
        /// </summary>
        public bool Connected { get; set; }
    }
}
