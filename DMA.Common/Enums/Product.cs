namespace DMA.Common.Enums
{
    /// <summary>
    /// Back-office product. Each product goes by several names in the callers (connector, login flow,
    /// compatibility rules, feature switches); the names of one product share its value.
    /// </summary>
    public enum Product
    {
        MM = 0,
        MediaMaint = MM,
        GDema = MM,
        Nordavan_C3_ELVERIO = MM,

        MX = 1,
        MixMaint = MX,
        GMaoPlus = MX,
        Nordavan_C2_BUGGY = MX,

        OM = 2,
        OpenMaint = OM,
        Orion = OM,
        Nordavan_CYNOVIA_BDS = OM,
        Screen = OM,
        TeamPlusMobile = OM
    }
}
