/*
 * Holds a label and a value for display, either as fixed strings given at construction or as
 * functions evaluated on each read, with an empty string when neither supplies one.
 */
using System;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    /// <summary>
    /// Generic view model containing Label/Value pair
    /// </summary>
    public class LabelValueVM
    {
        private readonly string label;
        private readonly string value;
        private readonly Func<string> labelFunc;
        private readonly Func<string> valueFunc;

        /// <summary>
        /// The functions are called on every read of Label or Value, so the displayed text follows
        /// whatever they return at that moment.
        /// </summary>
        public LabelValueVM(Func<string> labelFunc, Func<string> valueFunc)
        {
            this.labelFunc = labelFunc;
            this.valueFunc = valueFunc;
        }

        public LabelValueVM(string label, string value)
        {
            this.label = label;
            this.value = value;
        }

        public string Label
        {
            get
            {
                // A fixed label takes priority; a null or empty one falls through to the function,
                // so the string constructor with an empty label returns empty because it leaves
                // labelFunc null.
                if (!string.IsNullOrEmpty(label))
                    return label;
                else if (labelFunc != null)
                    return labelFunc();
                return string.Empty;
            }
        }

        public string Value
        {
            get
            {
                if (!string.IsNullOrEmpty(value))
                    return value;
                else if (valueFunc != null)
                    return valueFunc();
                return string.Empty;
            }
        }
    }
}
