using System;
using DMA.Common.Enums;

namespace DMA.Common
{
    /// <summary>
    /// Declares the kind of control a ControlIdentifier member stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ControlTypeAttribute : Attribute
    {
        public ControlTypeAttribute(ControlType controlType)
        {
            ControlType = controlType;
        }

        /// <summary>
        /// Kind of the control.
        /// </summary>
        public ControlType ControlType { get; private set; }
    }
}
