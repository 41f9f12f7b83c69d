namespace DMA.Common.Enums
{
    /// <summary>
    /// Kind of record a document related to a work order comes from.
    /// </summary>
    public enum WorkOrderRelatedFileType
    {
        AssetId,
        InterruptedWorkOrder,
        ParentIR,
        PreventiveMaintenanceId,
        WorkRequestId,
        XTREE
    }
}
