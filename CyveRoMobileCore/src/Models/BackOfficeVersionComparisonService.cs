/*
 * Decides whether a local back-office version record matches the one from the back office, by
 * comparing four text fields.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Sal;
using System.Net.Http;

namespace CyveRo.Mobile.Core.Models
{
    public class BackOfficeVersionComparisonService : BackOfficeComparisonService<BackOfficeVersion>
    {
        /// <summary>
        /// Both arguments are first saved to the inherited properties, so they stay set even when
        /// the result is false. If either is null, the result is false. Otherwise the database
        /// type, name, database version and back-office version must all pass
        /// StringAreBackOfficeEqual, and the first mismatch stops the check.
        /// </summary>
        public override bool IsEqual(BackOfficeVersion currentInstance, BackOfficeVersion backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(CurrentInstance.BackOfficeDatabaseType, BackOfficeInstance.BackOfficeDatabaseType) &&
                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.BackOfficeDatabaseName, BackOfficeInstance.BackOfficeDatabaseName) &&
                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.BackOfficeDatabaseVersion, BackOfficeInstance.BackOfficeDatabaseVersion) &&
                       StringHelper.StringAreBackOfficeEqual(CurrentInstance.BackOfficeVersion, BackOfficeInstance.BackOfficeVersion);
            }
            else
            {
                return false;
            }
        }
    }
}
