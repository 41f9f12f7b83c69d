using System;

namespace DMA.Common
{
    /// <summary>
    /// Gives an enum member the text shown for it as an error label.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ErrorLabelAttribute : Attribute
    {
        public ErrorLabelAttribute(string label)
        {
            Label = label;
        }

        /// <summary>
        /// Text shown for the member.
        /// </summary>
        public string Label { get; private set; }
    }
}
