namespace DMA.Common.Models
{
    /// <summary>
    /// Constants shared by the models.
    /// </summary>
    public static class ServicesConstants
    {
        /// <summary>
        /// Text shown in place of an empty value.
        /// </summary>
        public const string EMPTY = "--";
    }
}
