using System;
using DMA.Common.Enums;

namespace DMA.Common
{
    /// <summary>
    /// Declares the right document that governs the control a ControlIdentifier member stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RightDocumentCodesAttribute : Attribute
    {
        public RightDocumentCodesAttribute(RightDocumentCode documentCode)
        {
            DocumentCode = documentCode;
        }

        /// <summary>
        /// Right document of the control.
        /// </summary>
        public RightDocumentCode DocumentCode { get; private set; }
    }
}
