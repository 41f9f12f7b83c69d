/*
 * Copies the Id, Name and Principal fields from one body onto another.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Sal;
using System.Net.Http;

namespace CyveRo.Mobile.Core.Models
{
    public class BodySyncService : SyncService<Body>
    {
        /// <summary>
        /// A null source returns false without touching the target. Otherwise the target must be
        /// non-null; a null Id or Name is written as an empty string, and Principal is copied as
        /// is.
        /// </summary>
        public override bool SyncBaseProperties(Body sourceInstance, Body targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                TargetInstance.Id = SourceInstance.Id != null ? SourceInstance.Id : string.Empty;
                TargetInstance.Name = SourceInstance.Name != null ? SourceInstance.Name : string.Empty;
                TargetInstance.Principal = SourceInstance.Principal;
                return true;
            }
            return false;
        }
    }
}
