namespace DMA.Common.Format
{
    /// <summary>
    /// Change of a password that the back office asked to renew.
    /// </summary>
    public class WebApiRenewPasswordRequestMessage : RequestMessage
    {
        /// <summary>
        /// Log-on of the user.
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Current password.
        /// </summary>
        public string OldPassword { get; set; }

        /// <summary>
        /// New password.
        /// </summary>
        public string NewPassword { get; set; }
    }
}
