namespace DMA.Common.Format
{
    /// <summary>
    /// Sign-in with a log-on and a password.
    /// </summary>
    public class WebApiAuthRequestMessage : BaseAuthRequestMessage
    {
        /// <summary>
        /// Log-on of the user.
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Password of the user.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Identifier of the device.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Model of the device.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// True once the user accepted the terms of use.
        /// </summary>
        public bool RgpdValidated { get; set; }
    }
}
