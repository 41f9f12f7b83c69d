using System;
using System.Threading.Tasks;
using DMA.Common.Errors;
using DMA.Common.Federation;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Newtonsoft reader and writer of the back-office JSON. Property names are the C# names, enums
    /// are read from their number or their name. An IGmError (the Error of every response) is read
    /// as a GmSimpleError, and the FederationInfo of a QR code as the AdfsInfo or OidcInfo its
    /// FederationType names.
    /// </summary>
    public class JsonParser : IJsonParser
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            Converters = { new GmErrorConverter() }
        };

        private static readonly JsonSerializerSettings qrCodeSettings = new JsonSerializerSettings
        {
            Converters = { new GmErrorConverter(), new FederationInfoConverter() }
        };

        public TObject Deserialize<TObject>(string json)
        {
            return JsonConvert.DeserializeObject<TObject>(json, settings);
        }

        public async Task<TObject> DeserializeAsync<TObject>(string json)
        {
            return await Task.Run(() => Deserialize<TObject>(json));
        }

        public async Task<TObject> DeserializeQRCodeAsync<TObject>(string json)
        {
            return await Task.Run(() => JsonConvert.DeserializeObject<TObject>(json, qrCodeSettings));
        }

        public string Serialize(object o)
        {
            return JsonConvert.SerializeObject(o, settings);
        }

        public async Task<string> SerializeAsync(object o)
        {
            return await Task.Run(() => Serialize(o));
        }

        /// <summary>
        /// Reads an IGmError as a GmSimpleError; writing is left to Newtonsoft.
        /// </summary>
        private class GmErrorConverter : JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(IGmError);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                    return null;

                return serializer.Deserialize<GmSimpleError>(reader);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Reads a FederationInfo as the info class of its FederationType ("adfs" or "oidc", in
        /// any case); another type gives no federation info.
        /// </summary>
        private class FederationInfoConverter : JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(FederationInfo);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                    return null;

                var json = JObject.Load(reader);
                var federationType = json.GetValue(nameof(FederationInfo.FederationType), StringComparison.OrdinalIgnoreCase)?.ToString();
                switch (federationType?.ToLowerInvariant())
                {
                    case "adfs":
                        return json.ToObject<AdfsInfo>(serializer);
                    case "oidc":
                        return json.ToObject<OidcInfo>(serializer);
                    default:
                        return null;
                }
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
