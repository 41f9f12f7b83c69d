// Stand-in for MvvmCross.Binding.Bindings.MvxBindingDescription (MvvmCross binding): one parsed binding.
using MvvmCross.Converters;

namespace MvvmCross.Binding.Bindings
{
    /// <summary>
    /// What to bind: the view's target name, the source path on the data context, the converter with its
    /// parameter, the fallback value and the mode.
    /// </summary>
    public class MvxBindingDescription
    {
        /// <summary>Name of the view's property or event (Text, Click, ItemsSource, ...).</summary>
        public string TargetName { get; set; }

        /// <summary>Path on the data context; empty for the data context itself.</summary>
        public string SourcePath { get; set; }

        /// <summary>The converter, or null.</summary>
        public IMvxValueConverter Converter { get; set; }

        /// <summary>Parameter handed to the converter.</summary>
        public object ConverterParameter { get; set; }

        /// <summary>Value used when the source has none (or the converter gives none).</summary>
        public object FallbackValue { get; set; }

        /// <summary>Direction; Default takes the target's own.</summary>
        public MvxBindingMode Mode { get; set; }
    }
}
