/*
 * Task response entity tagged WSTaskResponse, identified by Id for equality and hashing and
 * displayed by its Label.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSTaskResponse")]
    public class TaskResponse : TaskResponseMobile, IBusinessEntity
    {
        #region Constructors and Destructors

        public TaskResponse()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Task responses are equal when their Ids are equal.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            // The as-cast makes any argument that is not a TaskResponse, including null, compare
            // unequal.
            var tmp = obj as TaskResponse;
            if (tmp == null)
            {
                return false;
            }
            return Object.Equals(this.Id, tmp.Id);
        }

        public override int GetHashCode()
        {
            // A null Id hashes to 0, in line with Equals treating two null Ids as equal.
            return this.Id != null ? this.Id.GetHashCode() : 0;
        }

        public override String ToString()
        {
            // A null or empty Label displays as "--".
            return !String.IsNullOrEmpty(this.Label) ? this.Label : "--";
        }
        #endregion

        #region Properties

        String IBusinessEntity.Id { get => this.Id; set => this.Id = value; }
        #endregion
    }
}
