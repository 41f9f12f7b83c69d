namespace DMA.Common.Enums
{
    /// <summary>
    /// Properties of a work request screen that action-menu statements can test.
    /// </summary>
    public enum WorkRequestViewModelProperties
    {
        PropertyAcceptEnable,
        PropertyAcceptVisible,
        PropertyConvertBTEnable,
        PropertyConvertBTVisible,
        PropertyRefuseEnable,
        PropertyRefuseVisible,
        PropertyUpdateRecipientVisible,
        PropertyWorkRequestReportEnable,
        PropertyWorkRequestReportVisible
    }
}
