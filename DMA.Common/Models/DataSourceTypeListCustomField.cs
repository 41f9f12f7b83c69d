namespace DMA.Common.Models
{
    /// <summary>
    /// Where the items of a list custom field come from.
    /// </summary>
    public enum DataSourceTypeListCustomField
    {
        /// <summary>
        /// Values fixed in the field itself.
        /// </summary>
        FixedValues,

        /// <summary>
        /// Items given by the back office with the field (ListNewItems).
        /// </summary>
        BackOffice,

        /// <summary>
        /// Assets.
        /// </summary>
        Asset,

        /// <summary>
        /// Work types.
        /// </summary>
        WorkType,

        /// <summary>
        /// Operating statuses.
        /// </summary>
        OperatingStatus,

        /// <summary>
        /// Requesters.
        /// </summary>
        Requester,

        /// <summary>
        /// Work priorities.
        /// </summary>
        WorkPriority,

        /// <summary>
        /// Technicians of the back office.
        /// </summary>
        BackOfficeTechnician
    }
}
