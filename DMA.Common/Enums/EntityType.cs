namespace DMA.Common.Enums
{
    /// <summary>
    /// Kind of an asset-tree object; the name is what the back office writes in an asset's EntityType.
    /// </summary>
    public enum EntityType
    {
        ASSET,
        Asset,
        AssetComponent,
        CentreDeCout,
        Component,
        Composed,
        CONTRACTNUMBER,
        CostCenter,
        Equipment,
        GMAO_COMPONENT,
        IsAsset,
        IsComponent,
        IsFunctionalLocation,
        Location
    }
}
