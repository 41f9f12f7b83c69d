/*
 * Local model of a work order state in which two instances are equal when their Id values match.
 * Its display text is Value, or ServicesConstants.EMPTY when Value is null or empty.
 */
using CyveRo.Mobile.Core.Helpers;
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSWorkOrderState")]
    public class WorkOrderState : WorkOrderStateMobile, IBusinessEntity
    {
        public WorkOrderState() { }

        public override bool Equals(object obj)
        {
            var value = obj as WorkOrderState;
            if (value is null)
            {
                return false;
            }
            return object.Equals(Id, value.Id);
        }

        /// <summary>
        /// The hash uses only Id to stay consistent with Equals. A null Id hashes to 0, and two
        /// states with null Ids also compare equal.
        /// </summary>
        public override int GetHashCode() => Id?.GetHashCode() ?? 0;

        public override string ToString()
        {
            if (string.IsNullOrEmpty(Value))
            {
                return ServicesConstants.EMPTY;
            }
            return Value;
        }
    }
}
