/*
 * Work type entity tagged with a TypeToUrl key and displayed by its Value text.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Equality and hash use Id alone.
    /// </summary>
    [TypeToUrl("WSWorkType")]
    public class WorkType : WorkOrderTypeMobile, IBusinessEntity
    {
        #region PUBLIC METHODS
        /// <summary>
        /// Object.Equals on the Ids is exact, so two types with null Ids are equal, and anything
        /// that is not a WorkType gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            WorkType receivedType = obj as WorkType;
            if (receivedType == null)
            {
                return false;
            }
            else
            {
                return Object.Equals(this.Id, receivedType.Id);
            }
        }

        public override int GetHashCode()
        {
            return this.Id != null ? this.Id.GetHashCode() : 0;
        }

        /// <summary>
        /// Returns "--" when Value is null or empty.
        /// </summary>
        public override string ToString()
        {
            return !string.IsNullOrEmpty(Value) ? Value : "--";
        }
        #endregion
    }
}
