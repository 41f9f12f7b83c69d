namespace DMA.Common.Federation
{
    /// <summary>
    /// Sign-in through ADFS.
    /// </summary>
    public class AdfsInfo : FederationInfo
    {
        /// <summary>
        /// Resource for which the app asks a token.
        /// </summary>
        public string ResourceAppId { get; set; }
    }
}
