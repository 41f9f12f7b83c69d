namespace DMA.Common.Format
{
    /// <summary>
    /// Body of a request to the back office: the token and the language of the user.
    /// </summary>
    public class RequestMessage
    {
        /// <summary>
        /// Token of the session, also sent as the bearer of the request.
        /// </summary>
        public string Auth { get; set; }

        /// <summary>
        /// Culture of the user, also sent as Accept-Language.
        /// </summary>
        public string Language { get; set; }
    }
}
