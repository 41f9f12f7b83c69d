/*
 * Authentication settings rows whose primary keys default to fixed strings. AdfsConfiguration,
 * FederationUrlsConfiguration and OidcConfiguration point to their FederationConfiguration through
 * FederationConfigurationId, which defaults to that class's own default key "Federation".
 */
using DMA.Common.Interfaces;
using SQLite;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Models
{
    public class AdfsConfiguration : IBusinessEntity
    {
        [PrimaryKey]
        public string Id { get; set; } = "adfs";

        public string FederationConfigurationId { get; set; } = "Federation";

        public string ResourceAppId { get; set; }
    }

    public class FederationConfiguration : IBusinessEntity
    {
        [PrimaryKey]
        public string Id { get; set; } = "Federation";

        public string Authority { get; set; }

        public string ClientId { get; set; }

        public string FederationType { get; set; }

        /// <summary>
        /// Not a SQLite column, so the list is not saved with this row.
        /// </summary>
        [Ignore]
        public IList<FederationUrlsConfiguration> Urls { get; set; }
    }

    public class FederationUrlsConfiguration : IBusinessEntity
    {

        /// <summary>
        /// Unlike the other three keys, this one is a new GUID per instance, so several URL rows
        /// can coexist.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; } = System.Guid.NewGuid().ToString();

        public string Url { get; set; }

        public string FederationConfigurationId { get; set; } = "Federation";
    }

    public class OidcConfiguration : IBusinessEntity
    {
        public string Scope { get; set; }

        public bool DisableEndPointValidation { get; set; }

        public string FederationConfigurationId { get; set; } = "Federation";

        public bool Connected { get; set; }

        [PrimaryKey]
        public string Id { get; set; } = "oidc";
    }
}
