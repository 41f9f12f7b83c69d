namespace DMA.Common.Format
{
    /// <summary>
    /// Sign-in with a log-on and a password into a company.
    /// </summary>
    public class WebApiAuthRequestMessageSociety : WebApiAuthRequestMessage
    {
        /// <summary>
        /// Package name of the app.
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// Company the user signs into.
        /// </summary>
        public string Society { get; set; }
    }
}
