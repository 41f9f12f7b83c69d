// Stand-in for MvvmCross.Localization.IMvxTextProvider (MvvmCross core). Core files import MvvmCross.Localization.
namespace MvvmCross.Localization
{
    /// <summary>
    /// Looks up a translated text by namespace, type and name.
    /// </summary>
    public interface IMvxTextProvider
    {
        /// <summary>The text for the key, or null when there is none.</summary>
        string GetText(string namespaceKey, string typeKey, string name);
    }
}
