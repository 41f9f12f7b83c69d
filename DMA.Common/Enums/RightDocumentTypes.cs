namespace DMA.Common.Enums
{
    /// <summary>
    /// Level of a right on a document, from none to full; rights are compared by value (a higher member
    /// grants what the lower ones grant). The back-office code of a member is its name. MissingRights
    /// stands for a code the app does not know.
    /// </summary>
    public enum RightDocumentTypes
    {
        MissingRights = -1,
        None = 0,
        No,
        ReservedToArea,
        Query,
        ViewForm,
        Consult,
        DocumentConsult,
        READ,
        Execution,
        CreateDocument,
        Create,
        Creation,
        CreationConsultation,
        Mobile,
        DemandeIntervention,
        WorkRequest,
        WorkOrderBody,
        GESTIONNAIRE
    }
}
