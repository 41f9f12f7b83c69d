/*
 * Local model of a work request state with equality based only on Id. Its text is Value, or
 * ServicesConstants.EMPTY when Value is null or empty.
 */
using CyveRo.Mobile.Core.Helpers;
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSWorkRequestState")]
    public class WorkRequestState : WorkRequestStateMobile, IBusinessEntity
    {
        public WorkRequestState() { }

        public override bool Equals(object obj)
        {
            var value = obj as WorkRequestState;
            if (value is null)
            {
                return false;
            }
            return object.Equals(Id, value.Id);
        }

        /// <summary>
        /// The hash is taken from Id alone to match Equals. A null Id gives 0, and two states with
        /// null Ids are equal.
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
