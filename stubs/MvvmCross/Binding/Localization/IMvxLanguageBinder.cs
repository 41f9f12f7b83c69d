// Stand-in for the language binder of MvvmCross' localization binding. Core files import MvvmCross.Binding.Localization.
namespace MvvmCross.Binding.Localization
{
    /// <summary>
    /// Gives a view the translated text of a key, for binding.
    /// </summary>
    public interface IMvxLanguageBinder
    {
        /// <summary>The text for the key.</summary>
        string GetText(string entryKey);
    }
}
