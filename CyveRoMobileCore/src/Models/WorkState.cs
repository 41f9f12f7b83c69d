/*
 * Work order state whose equality, hash and display text come from its Id and Value.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSWorkState")]
    public class WorkState : WorkOrderStateMobile, IBusinessEntity
    {
        #region PUBLIC METHODS
        /// <summary>
        /// Compares Ids with Object.Equals, an exact match in which two null Ids count as equal;
        /// any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            WorkState receivedState = obj as WorkState;
            if (receivedState == null)
            {
                return false;
            }
            else
            {
                return Object.Equals(this.Id, receivedState.Id);
            }
        }

        public override int GetHashCode()
        {
            return this.Id != null ? this.Id.GetHashCode() : 0;
        }

        /// <summary>
        /// Falls back to "--" when Value is null or empty.
        /// </summary>
        public override string ToString()
        {
            return !string.IsNullOrEmpty(Value) ? Value : "--";
        }
        #endregion
    }
}
