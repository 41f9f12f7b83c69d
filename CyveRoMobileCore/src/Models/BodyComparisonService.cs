/*
 * Decides whether a local body matches its back-office copy.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Sal;
using System.Net.Http;

namespace CyveRo.Mobile.Core.Models
{
    public class BodyComparisonService : BackOfficeComparisonService<Body>
    {
        /// <summary>
        /// Both arguments are saved to the inherited properties first. Null on either side gives
        /// false. Otherwise Id and Name must pass StringAreBackOfficeEqual, and Principal must be
        /// exactly equal.
        /// </summary>
        public override bool IsEqual(Body currentInstance, Body backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.Id, BackOfficeInstance.Id) &&
                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.Name, BackOfficeInstance.Name) &&
                       CurrentInstance.Principal == BackOfficeInstance.Principal;
            }
            else
            {
                return false;
            }
        }
    }
}
