using System;

namespace DMA.Common
{
    /// <summary>
    /// Named address of a back-office server, read from a QR code.
    /// </summary>
    public class QRCodeUrl
    {
        /// <summary>
        /// Name of the server; the config of the same name is chosen after sign-in.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Address at which the app gets the configuration of the back office.
        /// </summary>
        public Uri Url { get; set; }
    }
}
