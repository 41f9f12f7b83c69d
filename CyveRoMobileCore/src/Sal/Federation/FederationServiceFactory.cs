/*
 * Chooses between the ADFS and OIDC services: either the one that reports a stored connection, or
 * the one whose type name matches.
 */
using DMA.Common.Format;
using DMA.Common.Federation;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyveRo.Mobile.Core.Sal.Federation
{
    public class FederationServiceFactory : IFederationServiceFactory
    {
        List<IFederationService> federationServices;

        public FederationServiceFactory(IFederationService<AdfsInfo, FederationLogonResult> adfsService, IFederationService<OidcInfo, FederationLogonResult> oidcService)
        {
            federationServices = new List<IFederationService>() { adfsService, oidcService };
        }

        /// <summary>
        /// Checks the services in list order, ADFS before OIDC, and returns null when neither has
        /// stored configuration.
        /// </summary>
        public IFederationService Current => federationServices.FirstOrDefault(x => x.IsConnectedToFederation());

        public IFederationService GetFederationService(string federationType)
        {
            if (string.IsNullOrEmpty(federationType))
                throw new ArgumentNullException(federationType);
            // Matching ignores case; an unknown type gives null rather than an exception.
            var value = federationServices.FirstOrDefault(x => x.FederationType.ToLowerInvariant() == federationType.ToLowerInvariant());
            return value;
        }

        public bool IsValidInfo(FederationInfo federationInfo)
        {
            if (federationInfo == null) throw new ArgumentNullException(nameof(federationInfo));
            if (string.IsNullOrEmpty(federationInfo.FederationType)) throw new ArgumentNullException("Empty FederationType");
            var fedService = GetFederationService(federationInfo.FederationType);
            // An unknown type yields false, while a null info or an empty type throws before the
            // lookup.
            return fedService != null ? fedService.IsValidInfo(federationInfo) : false;
        }

    }
}
