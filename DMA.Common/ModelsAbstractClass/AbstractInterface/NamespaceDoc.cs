namespace DMA.Common.ModelsAbstractClass.AbstractInterface
{
    /// <summary>
    /// Namespace of the library's interfaces of the abstract models. The app imports it but uses none of its types, so only
    /// this marker is written here to keep the namespace in existence.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
