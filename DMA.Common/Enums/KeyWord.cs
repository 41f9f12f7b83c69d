namespace DMA.Common.Enums
{
    /// <summary>
    /// Key words of the statements that drive the action menus.
    /// </summary>
    public enum KeyWord
    {
        NONE,
        NOT,
        AND,
        OR
    }
}
