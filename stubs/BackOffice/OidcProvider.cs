// Stand-in for the customer's OpenID Connect sign-in service (federated sign-in): discovery, authorize, token, keys.
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using static BackOffice.Wire;

namespace BackOffice
{
    /// <summary>
    /// A plain OpenID Connect provider for the authorization code flow with PKCE: the user the
    /// provider has signed in (or the one named by login_hint) is sent back with a code, the
    /// code is exchanged for an RS256-signed id_token and an access token, and the back office
    /// trusts the id_tokens it signed.
    /// </summary>
    public sealed class OidcProvider : IDisposable
    {
        #region Vars
        private readonly Dictionary<string, string> accessTokens = new Dictionary<string, string>();
        private readonly Dictionary<string, (string Login, string ClientId, string RedirectUri, string Nonce, string Challenge, string Method, DateTimeOffset Expires)> codes
            = new Dictionary<string, (string, string, string, string, string, string, DateTimeOffset)>();
        private readonly RSA key = RSA.Create(2048);
        private readonly string keyId = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
        private readonly JsonNode settings;
        private readonly BackOfficeStore store;
        #endregion

        #region Constructors
        /// <summary>
        /// A provider for the client described by the settings (ClientId, RedirectUris,
        /// SignedInUser, Scope), whose users are the back office's.
        /// </summary>
        public OidcProvider(BackOfficeStore store, JsonNode settings)
        {
            this.store = store;
            this.settings = settings;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The client id the app is registered with.
        /// </summary>
        public string ClientId => Str(settings, "ClientId");

        /// <summary>
        /// The extra scope the app asks for.
        /// </summary>
        public string Scope => Str(settings, "Scope");
        #endregion

        #region Methods
        /// <summary>
        /// The provider's issuer (and authority) under the server root.
        /// </summary>
        public static string Issuer(Uri root) => root.AbsoluteUri + "oidc";

        /// <summary>
        /// The discovery document; every endpoint lies under the issuer.
        /// </summary>
        public JsonObject Discovery(Uri root)
        {
            var issuer = Issuer(root);
            return new JsonObject
            {
                ["issuer"] = issuer,
                ["authorization_endpoint"] = issuer + "/authorize",
                ["token_endpoint"] = issuer + "/token",
                ["jwks_uri"] = issuer + "/jwks",
                ["end_session_endpoint"] = issuer + "/endsession",
                ["response_types_supported"] = new JsonArray("code"),
                ["subject_types_supported"] = new JsonArray("public"),
                ["id_token_signing_alg_values_supported"] = new JsonArray("RS256"),
                ["scopes_supported"] = new JsonArray("openid", "profile", "email", Scope),
                ["grant_types_supported"] = new JsonArray("authorization_code"),
                ["code_challenge_methods_supported"] = new JsonArray("S256", "plain"),
                ["token_endpoint_auth_methods_supported"] = new JsonArray("none", "client_secret_post")
            };
        }

        /// <summary>
        /// The public key the id_tokens are signed with.
        /// </summary>
        public JsonObject Keys()
        {
            var parameters = key.ExportParameters(false);
            return new JsonObject
            {
                ["keys"] = new JsonArray(new JsonObject
                {
                    ["kty"] = "RSA",
                    ["use"] = "sig",
                    ["alg"] = "RS256",
                    ["kid"] = keyId,
                    ["n"] = Base64Url.EncodeToString(parameters.Modulus),
                    ["e"] = Base64Url.EncodeToString(parameters.Exponent)
                })
            };
        }

        /// <summary>
        /// Answers an authorization request with the redirect that carries the code (or the
        /// error); null when the client or its redirect URI is not registered, which must not be
        /// redirected to.
        /// </summary>
        public string Authorize(Func<string, string> query)
        {
            var redirectUri = query("redirect_uri");
            if (query("client_id") != ClientId || !Arr(settings, "RedirectUris").Any(x => (string)x == redirectUri))
                return null;
            var separator = redirectUri.Contains('?') ? "&" : "?";
            var state = "&state=" + Uri.EscapeDataString(query("state") ?? string.Empty);
            var login = query("login_hint") ?? Str(settings, "SignedInUser");
            if (query("response_type") != "code")
                return redirectUri + separator + "error=unsupported_response_type" + state;
            if (store.FindUser(login) == null)
                return redirectUri + separator + "error=access_denied" + state;
            var code = NewToken();
            codes[code] = (login, ClientId, redirectUri, query("nonce"), query("code_challenge"), query("code_challenge_method") ?? "plain", DateTimeOffset.UtcNow.AddMinutes(5));
            return redirectUri + separator + "code=" + code + state;
        }

        /// <summary>
        /// Exchanges a code (once, before it expires, for the same client and redirect URI, with
        /// the PKCE verifier) for the tokens; null when the grant is refused.
        /// </summary>
        public JsonObject Token(Func<string, string> form, Uri root)
        {
            var code = form("code") ?? string.Empty;
            if (form("grant_type") != "authorization_code" || !codes.Remove(code, out var grant) || grant.Expires < DateTimeOffset.UtcNow
                || form("client_id") != grant.ClientId || form("redirect_uri") != grant.RedirectUri)
                return null;
            var verifier = form("code_verifier") ?? string.Empty;
            var proof = grant.Method == "S256" ? Base64Url.EncodeToString(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))) : verifier;
            if (grant.Challenge != null && proof != grant.Challenge)
                return null;

            var user = store.FindUser(grant.Login);
            var accessToken = NewToken();
            accessTokens[accessToken] = grant.Login;
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var claims = new JsonObject
            {
                ["iss"] = Issuer(root),
                ["sub"] = Str(user, "Id"),
                ["aud"] = grant.ClientId,
                ["iat"] = now,
                ["nbf"] = now,
                ["exp"] = now + 3600,
                ["nonce"] = grant.Nonce,
                ["name"] = grant.Login,
                ["preferred_username"] = grant.Login,
                ["given_name"] = Str(user, "FirstName"),
                ["family_name"] = Str(user, "LastName"),
                ["email"] = Str(user, "_Email"),
                ["at_hash"] = Base64Url.EncodeToString(SHA256.HashData(Encoding.ASCII.GetBytes(accessToken)).Take(16).ToArray())
            };
            return new JsonObject
            {
                ["id_token"] = Sign(claims),
                ["access_token"] = accessToken,
                ["token_type"] = "Bearer",
                ["expires_in"] = 3600,
                ["scope"] = "openid profile email " + Scope
            };
        }

        /// <summary>
        /// The login an id_token vouches for: it must carry this provider's signature, issuer and
        /// client, not be expired, and match the access token issued with it when one is given;
        /// null otherwise.
        /// </summary>
        public string ValidateIdToken(string idToken, string accessToken, Uri root)
        {
            var parts = (idToken ?? string.Empty).Split('.');
            if (parts.Length != 3)
                return null;
            try
            {
                var signed = key.VerifyData(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]), Base64Url.DecodeFromChars(parts[2]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var claims = JsonNode.Parse(Base64Url.DecodeFromChars(parts[1]));
                var login = Str(claims, "preferred_username");
                if (!signed || Str(claims, "iss") != Issuer(root) || Str(claims, "aud") != ClientId
                    || Num(claims, "exp") < DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                    || (!string.IsNullOrEmpty(accessToken) && (!accessTokens.TryGetValue(accessToken, out var owner) || owner != login)))
                    return null;
                return login;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Where sign-out sends the browser back: the registered post-logout URI with the state,
        /// or null when none (or an unregistered one) is given.
        /// </summary>
        public string EndSession(Func<string, string> query)
        {
            var redirectUri = query("post_logout_redirect_uri");
            if (redirectUri == null || !Arr(settings, "RedirectUris").Any(x => (string)x == redirectUri))
                return null;
            var state = query("state");
            return state == null ? redirectUri : redirectUri + (redirectUri.Contains('?') ? "&" : "?") + "state=" + Uri.EscapeDataString(state);
        }

        /// <summary>
        /// Releases the signing key.
        /// </summary>
        public void Dispose() => key.Dispose();
        #endregion

        #region Private Methods
        private static string NewToken() => Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(24));

        private string Sign(JsonObject claims)
        {
            var header = new JsonObject { ["alg"] = "RS256", ["kid"] = keyId, ["typ"] = "JWT" };
            var data = Base64Url.EncodeToString(Encoding.UTF8.GetBytes(header.ToJsonString())) + "." + Base64Url.EncodeToString(Encoding.UTF8.GetBytes(claims.ToJsonString()));
            var signature = key.SignData(Encoding.ASCII.GetBytes(data), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return data + "." + Base64Url.EncodeToString(signature);
        }
        #endregion
    }
}
