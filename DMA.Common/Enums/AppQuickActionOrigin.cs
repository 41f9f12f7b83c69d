namespace DMA.Common.Enums
{
    /// <summary>
    /// Quick action from which a screen was opened; kept by name in the settings and sent in the request context.
    /// </summary>
    public enum AppQuickActionOrigin
    {
        None,
        NONE,
        Default,
        BTN_WO_ACCEPT,
        BTN_WO_CLOS,
        TimerStop,
        Work
    }
}
