/*
 * Server connection profile stored locally under a generated GUID key. The base URL is built from
 * protocol, host and port, and the web service URL adds PrefixWS to it. Equality and hashing use
 * the Id alone, so two profiles with identical server settings are still different.
 */
using DMA.Common.Format;
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Helpers;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Globalization;

namespace CyveRo.Mobile.Core.Models
{

    public class Config : MobileConfig, IBusinessEntity
    {
        public Config()
        {
            this.Id = Guid.NewGuid().ToString();
        }

        [JsonIgnore]
        public bool Choosed { get; set; }

        [JsonIgnore]
        [PrimaryKey]
        public string Id { get; set; }

        [Ignore]
        [JsonIgnore]
        public Uri UrlRoot
        {
            get
            {
                if (ServerPort == 0)
                {
                    return new Uri(ServerProtocol + "://" + ServerHost + "/");
                }
                else
                {
                    return new Uri(ServerProtocol + "://" + ServerHost + ":" + ServerPort.ToString(CultureInfo.CurrentCulture) + "/");
                }
            }
        }

        [Ignore]
        [JsonIgnore]
        public Uri UrlRootWS
        {
            get
            {
                // AbsoluteUri already ends with the slash from UrlRoot, so PrefixWS is appended
                // directly; AddSlash then runs on the result before it is parsed.
                string rootWS = UrlRoot.AbsoluteUri + PrefixWS;
                rootWS = StringHelper.AddSlash(rootWS);
                return new Uri(rootWS);
            }
        }

        public override bool Equals(object obj)
        {
            Config config = obj as Config;
            if (config == null)
                return false;

            return Object.Equals(Id, config.Id);
        }

        public override int GetHashCode()
        {
            return Id != null ? Id.GetHashCode() : 0;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
