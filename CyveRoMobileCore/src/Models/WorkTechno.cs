/*
 * Work technology entity tagged with a TypeToUrl key and displayed by its Value text.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    #region ENTITY
    /// <summary>
    /// Equality and hash use Id alone.
    /// </summary>
    [TypeToUrl("WSWorkTechno")]
    public class WorkTechno : WorkOrderTechnologyMobile, IBusinessEntity
    {
        #region PUBLIC METHODS
        /// <summary>
        /// Object.Equals on the Ids means an exact match, with two null Ids counted as equal; any
        /// argument that is not a WorkTechno returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            WorkTechno receivedTechno = obj as WorkTechno;
            if (receivedTechno == null)
            {
                return false;
            }
            else
            {
                return Object.Equals(this.Id, receivedTechno.Id);
            }
        }

        public override int GetHashCode()
        {
            return this.Id != null ? this.Id.GetHashCode() : 0;
        }

        /// <summary>
        /// Shows Value, or "--" when it is null or empty.
        /// </summary>
        public override string ToString()
        {
            return !string.IsNullOrEmpty(Value) ? Value : "--";
        }
        #endregion
    }
    #endregion
}
