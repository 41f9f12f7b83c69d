namespace DMA.Common.Interfaces
{
    /// <summary>
    /// Properties of a work request screen that the action-menu statements test.
    /// </summary>
    public interface IMobileWorkRequestViewModelProperties : IMobileViewModelProperties
    {
        /// <summary>
        /// True when the work request can be accepted.
        /// </summary>
        bool PropertyAcceptEnable { get; }

        /// <summary>
        /// True when the accept action is shown.
        /// </summary>
        bool PropertyAcceptVisible { get; }

        /// <summary>
        /// True when the work request can be converted into a work order.
        /// </summary>
        bool PropertyConvertBTEnable { get; }

        /// <summary>
        /// True when the conversion action is shown.
        /// </summary>
        bool PropertyConvertBTVisible { get; }

        /// <summary>
        /// True when the work request can be refused.
        /// </summary>
        bool PropertyRefuseEnable { get; }

        /// <summary>
        /// True when the refuse action is shown.
        /// </summary>
        bool PropertyRefuseVisible { get; }

        /// <summary>
        /// True when the recipient update is shown.
        /// </summary>
        bool PropertyUpdateRecipientVisible { get; }

        /// <summary>
        /// True when the work request report can be edited.
        /// </summary>
        bool PropertyWorkRequestReportEnable { get; }

        /// <summary>
        /// True when the work request report is shown.
        /// </summary>
        bool PropertyWorkRequestReportVisible { get; }
    }
}
