/*
 * ValidateAsync wraps the synchronous Validate and turns parse and key errors into failed results.
 * Validate decodes the compact token's header and payload and picks the hash and padding from alg.
 * It then tries each matching RSA key of the provider until one verifies the signature. After that
 * it checks the issuer, the audience, exp and nbf in that order, and the first failure is
 * returned. On success the payload becomes the claims of the returned user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel;
using IdentityModel.Jwk;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Results;
using Newtonsoft.Json.Linq;

namespace CyveRo.Mobile.Core.Sal.Federation.OidcTokenValidator
{
    /// <summary>
    /// Validates the identity token of an OpenID Connect sign-in with the provider's RSA keys only
    /// (RS256/384/512, PS256/384/512): the device has no ECDSA support, so a token signed with an
    /// ECDSA algorithm is refused. Checks the signature, the issuer, the audience and the validity
    /// period, with the options' clock skew.
    /// </summary>
    public class NoEcdsaIdentityTokenValidator : IIdentityTokenValidator
    {
        /// <summary>
        /// Returns the token's user, or an error naming the check that failed.
        /// </summary>
        public Task<IdentityTokenValidationResult> ValidateAsync(string identityToken, OidcClientOptions options, CancellationToken cancellationToken = default)
        {
            try
            {
                // The work is synchronous and the result is wrapped in a completed task, so the
                // cancellation token is never consulted.
                return Task.FromResult(Validate(identityToken, options));
            }
            catch (Exception ex) when (ex is FormatException || ex is Newtonsoft.Json.JsonException || ex is CryptographicException)
            {
                // Only malformed base64, JSON or RSA key data become a result here; other
                // exception types reach the caller.
                return Task.FromResult(Fail("invalid_identity_token: " + ex.Message));
            }
        }

        private static IdentityTokenValidationResult Fail(string error)
        {
            return new IdentityTokenValidationResult { Error = error };
        }

        private static IdentityTokenValidationResult Validate(string identityToken, OidcClientOptions options)
        {
            string[] parts = identityToken?.Split('.');
            // A null token fails here, as does a token with other than three dot-separated
            // segments, such as a five-segment encrypted one. A token with an empty signature
            // segment passes this check and fails at the signature check.
            if (parts == null || parts.Length != 3)
            {
                return Fail("invalid_identity_token: not a signed JWT");
            }

            JObject header = JObject.Parse(Encoding.UTF8.GetString(Base64Url.Decode(parts[0])));
            JObject payload = JObject.Parse(Encoding.UTF8.GetString(Base64Url.Decode(parts[1])));
            // When the header has no kid, keyId stays null and every RSA key is tried.
            string algorithm = (string)header["alg"];
            string keyId = (string)header["kid"];

            // An alg that is missing, "none" or ES256 fails here, before the policy list is
            // consulted.
            if (!TryGetHashAndPadding(algorithm, out HashAlgorithmName hash, out RSASignaturePadding padding))
            {
                return Fail("unsupported_signature_algorithm: " + algorithm);
            }

            // A null or empty allow-list accepts all six RSA algorithms. A non-empty list must
            // also name the token's algorithm, so a list holding only RS256 refuses a PS256 token.
            if (options.Policy.ValidSignatureAlgorithms != null && options.Policy.ValidSignatureAlgorithms.Any()
                && !options.Policy.ValidSignatureAlgorithms.Contains(algorithm))
            {
                return Fail("invalid_signature_algorithm: " + algorithm);
            }

            // With a kid, only the key with that Kid is tried. A provider without a key set yields
            // no keys, which gives invalid_signature.
            IEnumerable<JsonWebKey> keys = (options.ProviderInformation?.KeySet?.Keys ?? new List<JsonWebKey>())
                .Where(k => k.Kty == "RSA" && (string.IsNullOrEmpty(keyId) || k.Kid == keyId));
            // The signed input is the first two segments exactly as received, joined by a dot, not
            // re-encoded JSON.
            byte[] signedData = Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]);
            byte[] signature = Base64Url.Decode(parts[2]);
            bool signatureValid = false;
            foreach (JsonWebKey key in keys)
            {
                using (RSA rsa = RSA.Create())
                {
                    // Modulus and exponent are enough to verify, and the first key that verifies
                    // ends the loop.
                    rsa.ImportParameters(new RSAParameters { Modulus = Base64Url.Decode(key.N), Exponent = Base64Url.Decode(key.E) });
                    if (rsa.VerifyData(signedData, signature, hash, padding))
                    {
                        signatureValid = true;
                        break;
                    }
                }
            }

            if (!signatureValid)
            {
                return Fail("invalid_signature");
            }

            string issuer = (string)payload["iss"];
            // The issuer is compared ordinally and case-sensitively, and only when the policy asks
            // for it. ProviderInformation must then be set.
            if (options.Policy.ValidateTokenIssuerName && !string.Equals(issuer, options.ProviderInformation.IssuerName, StringComparison.Ordinal))
            {
                return Fail("invalid_issuer: " + issuer);
            }

            JToken audience = payload["aud"];
            // aud may be one string or an array; for example, ["app","api"] passes for ClientId
            // "app".
            IEnumerable<string> audiences = audience is JArray array ? array.Select(a => (string)a) : new[] { (string)audience };
            if (!audiences.Contains(options.ClientId))
            {
                return Fail("invalid_audience");
            }

            DateTimeOffset now = DateTimeOffset.UtcNow;
            long? expires = (long?)payload["exp"];
            // exp is required, and the token is accepted until exp plus ClockSkew. For example,
            // exp 1000 with a 300-second skew passes until second 1300.
            if (expires == null || DateTimeOffset.FromUnixTimeSeconds(expires.Value) + options.ClockSkew < now)
            {
                return Fail("identity_token_expired");
            }

            long? notBefore = (long?)payload["nbf"];
            // nbf is optional; when present, the token is accepted from nbf minus ClockSkew
            // onward.
            if (notBefore != null && DateTimeOffset.FromUnixTimeSeconds(notBefore.Value) - options.ClockSkew > now)
            {
                return Fail("identity_token_not_yet_valid");
            }

            var claims = new List<Claim>();
            // Every payload property becomes a claim, iss, aud and exp included. An array gives
            // one claim per element; other values go through JToken.ToString, so a nested object
            // becomes its JSON text.
            foreach (JProperty property in payload.Properties())
            {
                if (property.Value is JArray values)
                {
                    claims.AddRange(values.Select(v => new Claim(property.Name, v.ToString())));
                }
                else
                {
                    claims.Add(new Claim(property.Name, property.Value.ToString()));
                }
            }

            // The identity takes its name from the "name" claim and its roles from the "role"
            // claims.
            return new IdentityTokenValidationResult
            {
                User = new ClaimsPrincipal(new ClaimsIdentity(claims, "oidc", JwtClaimTypes.Name, JwtClaimTypes.Role)),
                SignatureAlgorithm = algorithm
            };
        }

        private static bool TryGetHashAndPadding(string algorithm, out HashAlgorithmName hash, out RSASignaturePadding padding)
        {
            // A "PS" prefix gives PSS and anything else gives PKCS#1 v1.5. For an unknown
            // algorithm the padding is set but unused, because the method returns false.
            padding = algorithm != null && algorithm.StartsWith("PS", StringComparison.Ordinal) ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1;
            switch (algorithm)
            {
                case "RS256":
                case "PS256":
                    hash = HashAlgorithmName.SHA256;
                    return true;
                case "RS384":
                case "PS384":
                    hash = HashAlgorithmName.SHA384;
                    return true;
                case "RS512":
                case "PS512":
                    hash = HashAlgorithmName.SHA512;
                    return true;
                default:
                    hash = default;
                    return false;
            }
        }
    }
}
