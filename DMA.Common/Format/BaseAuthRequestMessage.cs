namespace DMA.Common.Format
{
    /// <summary>
    /// Sign-in message with the device fields that every sign-in carries.
    /// </summary>
    public class BaseAuthRequestMessage : RequestMessage
    {
        /// <summary>
        /// Platform of the device, e.g. "android".
        /// </summary>
        public string DeviceType { get; set; }

        /// <summary>
        /// Push-notification token of the device, or empty.
        /// </summary>
        public string PushToken { get; set; }
    }
}
