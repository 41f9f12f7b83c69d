namespace DMA.Common.Enums
{
    /// <summary>
    /// Kind of an asset-tree object; the name is what the back office writes in an asset's EntityType.
    /// Each kind goes by several names in the callers; the names of one kind share its value, and the
    /// value reads as the first of them.
    /// </summary>
    public enum EntityType
    {
        Asset = 1,
        ASSET = Asset,
        Equipment = Asset,

        Component = 4,
        AssetComponent = Component,

        CONTRACTNUMBER = 6,

        CostCenter = 7,
        CentreDeCout = CostCenter,
        Composed = CostCenter,

        GMAO_COMPONENT = 9,
        IsAsset,
        IsComponent,
        IsFunctionalLocation,
        Location
    }
}
