namespace DMA.Common.Enums
{
    /// <summary>
    /// Codes under which the back office names controls, right documents and right levels.
    /// </summary>
    public static class BackOfficeCodeExtensions
    {
        /// <summary>
        /// Back-office code of a control: the member name.
        /// </summary>
        public static string GetBackOfficeCode(this ControlIdentifier controlIdentifier)
        {
            return controlIdentifier.ToString();
        }

        /// <summary>
        /// Back-office code of a right document: the member name in lower case (the database
        /// queries that name documents directly write them the same way).
        /// </summary>
        public static string GetBackOfficeCode(this RightDocumentCode rightDocumentCode)
        {
            return rightDocumentCode.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// Back-office code of a right level: the member name.
        /// </summary>
        public static string GetBackOfficeCode(this RightDocumentTypes rightDocumentTypes)
        {
            return rightDocumentTypes.ToString();
        }
    }
}
