namespace DMA.Common.Enums
{
    /// <summary>
    /// Right document; its back-office code is the member name in lower case, so Asset and ASSET are one
    /// document. Missing stands for a code the app does not know, NotConfigurable for a control that no
    /// document governs.
    /// </summary>
    public enum RightDocumentCode
    {
        Missing,
        None,
        NotConfigurable,
        Object,
        Asset,
        ASSET = Asset,
        ASSETSYNC,
        Consultation,
        CREATE,
        CreationOT,
        EquipmentConsult,
        InterventionSaisie,
        Part,
        SHOWLIST,
        UpdateWorkOrderServices,
        Wo,
        WorkOrder,
        WorkOrderWrToWorkOrder,
        WorkRequest,
        WrToWoDI
    }
}
