// Stand-in for Android.Util.IAttributeSet: the attributes of a layout element.
namespace Android.Util
{
    /// <summary>
    /// Attributes written on a layout element.
    /// </summary>
    public interface IAttributeSet
    {
        /// <summary>
        /// Number of attributes.
        /// </summary>
        int AttributeCount { get; }

        /// <summary>
        /// Local name of the attribute at the index.
        /// </summary>
        string GetAttributeName(int index);

        /// <summary>
        /// Namespace URI of the attribute at the index.
        /// </summary>
        string GetAttributeNamespace(int index);

        /// <summary>
        /// Raw value of the attribute at the index.
        /// </summary>
        string GetAttributeValue(int index);

        /// <summary>
        /// Raw value of the attribute of the namespace and name, or null.
        /// </summary>
        string GetAttributeValue(string namespaceUri, string name);
    }
}
