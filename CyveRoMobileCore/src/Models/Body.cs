/*
 * Body entity with Id-based equality and a display name that falls back to a placeholder.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using System;
using System.Net.Http;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSBody")]
    public class Body : BodyMobile, IBusinessEntity
    {
        /// <summary>
        /// Non-Body or null arguments give false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var b = obj as Body;
            if ((object)b == null) return false;
            // Plain case-sensitive Id match.
            return Object.Equals(Id, b.Id);
        }

        /// <summary>
        /// A null Id hashes to 0, which agrees with Equals, because two null Ids compare equal.
        /// </summary>
        public override int GetHashCode()
        {
            return Id != null ? Id.GetHashCode() : 0;
        }

        /// <summary>
        /// A null or empty Name shows as "--".
        /// </summary>
        public override string ToString()
        {
            return !String.IsNullOrEmpty(Name) ? Name : "--";
        }
    }
}
