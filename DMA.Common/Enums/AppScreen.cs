namespace DMA.Common.Enums
{
    /// <summary>
    /// Screen a view model belongs to, declared on it through AppScreenAttribute.
    /// </summary>
    public enum AppScreen
    {
        None,
        General,
        GetSetScanATAWorkOrders,
        WorkOrder
    }
}
