namespace DMA.Common.Models
{
    /// <summary>
    /// Version and database of the back office the device is connected to.
    /// </summary>
    public class BackOfficeInfoMobile
    {
        /// <summary>
        /// Identifier of the row; neither the app nor the back office sets it, so it keys nothing.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Version of the back office.
        /// </summary>
        public string BackOfficeVersion { get; set; }

        /// <summary>
        /// Name of the back-office database.
        /// </summary>
        public string BackOfficeDatabaseName { get; set; }

        /// <summary>
        /// Type of the back-office database.
        /// </summary>
        public string BackOfficeDatabaseType { get; set; }

        /// <summary>
        /// Version of the back-office database.
        /// </summary>
        public string BackOfficeDatabaseVersion { get; set; }
    }
}
