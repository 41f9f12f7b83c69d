namespace DMA.Common.Models.StaticData
{
    /// <summary>
    /// Namespace of the library's static reference data. The app imports it but uses none of its types, so only
    /// this marker is written here to keep the namespace in existence.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
