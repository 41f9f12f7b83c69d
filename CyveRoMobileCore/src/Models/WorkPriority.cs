/*
 * Work priority whose equality, hash and display text all come from its Id and Value.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSWorkPriority")]
    public class WorkPriority : WorkOrderPriorityMobile, IBusinessEntity
    {
        #region PUBLIC METHODS
        /// <summary>
        /// Uses Object.Equals on the Ids, so the comparison is exact and two priorities with null
        /// Ids count as equal; any argument that is not a WorkPriority gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            WorkPriority receivedPriority = obj as WorkPriority;
            if (receivedPriority == null)
            {
                return false;
            }
            else
            {
                return Object.Equals(this.Id, receivedPriority.Id);
            }
        }

        public override int GetHashCode()
        {
            return this.Id != null ? this.Id.GetHashCode() : 0;
        }

        /// <summary>
        /// Shows "--" when Value is null or empty.
        /// </summary>
        public override string ToString()
        {
            return !string.IsNullOrEmpty(Value) ? Value : "--";
        }
        #endregion
    }
}
