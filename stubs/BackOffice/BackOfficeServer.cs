// Stand-in for the customer's back-office server: the HTTP endpoints (loopback only) over the in-memory store.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using static BackOffice.Wire;

namespace BackOffice
{
    /// <summary>
    /// A running back office: the API of each connector flavour under "/{flavour}/api/" (mx, om,
    /// mm), its QR texts at "/qrcode/{mx|om|mm|mx-oidc}", files, and the OpenID Connect stand-in
    /// under "/oidc".
    /// </summary>
    public sealed class BackOfficeServer : IDisposable
    {
        #region Vars
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly string[] QrNames = { "mx", "om", "mm", "mx-oidc" };

        // Lists the app syncs as one page (ResultGetItem) from their plain list URL.
        private static readonly string[] WholeLists = { "Technician", "Issuer", "Recipient", "AssetFamily", "AssetCriticality", "AssetState", "AssetBrand", "AssetModel" };
        private WebApplication app;
        private readonly OidcProvider oidc;
        private readonly BackOfficeStore store;
        #endregion

        #region Constructors
        private BackOfficeServer(WebApplication app, BackOfficeStore store)
        {
            this.app = app;
            this.store = store;
            oidc = new OidcProvider(store, store.OidcSettings);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The data the server starts from when none is named: the data files copied beside the
        /// program.
        /// </summary>
        public static string DefaultDataFolder => Path.Combine(AppContext.BaseDirectory, "BackOfficeData");

        /// <summary>
        /// The names of the QR texts the server gives, one per connector flavour plus the
        /// federated MX one.
        /// </summary>
        public static string[] QrCodeNames => QrNames;

        /// <summary>
        /// The root the server answers on (with the port it really got), ending in '/'.
        /// </summary>
        public Uri Url { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Starts a back office on a loopback URL (port 0 takes a free port) with the data of the
        /// folder, kept in memory for this instance only.
        /// </summary>
        public static BackOfficeServer Start(string url, string dataFolder)
        {
            if (!new Uri(url).IsLoopback)
                throw new ArgumentException("The back office listens on loopback only: " + url, nameof(url));
            var server = new BackOfficeServer(Build(url), new BackOfficeStore(dataFolder));
            server.Map();
            server.app.StartAsync().GetAwaiter().GetResult();
            server.Url = new Uri(server.app.Urls.First().TrimEnd('/') + "/");
            return server;
        }

        /// <summary>
        /// The QR code text the device scans for a flavour ("mx", "om", "mm", or "mx-oidc" for the
        /// federated sign-in), or null for another name.
        /// </summary>
        public string QrText(string name)
        {
            if (!QrNames.Contains(name))
                return null;
            var flavour = name.Split('-')[0];
            lock (store.Sync)
            {
                var settings = store.Flavour(flavour);
                var qrCode = new JsonObject
                {
                    ["Code"] = Str(settings, "Code"),
                    ["ProductName"] = Str(settings, "Product"),
                    ["BOVersion"] = Str(settings, "Version"),
                    ["Urls"] = new JsonArray(new JsonObject
                    {
                        ["Name"] = store.ConfigName,
                        ["Url"] = Url.AbsoluteUri + flavour + "/api/" + (flavour == "mm" ? "config" : "mobile/user/logondma")
                    }),
                    ["FederationInfo"] = name.EndsWith("-oidc") ? new JsonObject
                    {
                        ["FederationType"] = "oidc",
                        ["Authority"] = OidcProvider.Issuer(Url),
                        ["ClientId"] = oidc.ClientId,
                        ["Scope"] = oidc.Scope,
                        ["DisableEndPointValidation"] = false,
                        ["Urls"] = new JsonArray(Url.AbsoluteUri + flavour + "/api/mobile/user/logondmaoidc")
                    } : null
                };
                return qrCode.ToJsonString(JsonOptions);
            }
        }

        /// <summary>
        /// Sets the back-office version a flavour reports (in its QR text and version call), e.g.
        /// to offer the app a back office it is not compatible with.
        /// </summary>
        public void SetVersion(string flavour, string version)
        {
            lock (store.Sync)
                store.SetVersion(flavour, version);
        }

        /// <summary>
        /// A planner of the back office puts the user of a login on the work order of a code;
        /// false when either is unknown.
        /// </summary>
        public bool AssignWorkOrder(string code, string login)
        {
            lock (store.Sync)
                return store.AssignWorkOrder(code, login);
        }

        /// <summary>
        /// The push token the back office keeps for the user of a login, or null.
        /// </summary>
        public string PushToken(string login)
        {
            lock (store.Sync)
                return store.PushToken(login);
        }

        /// <summary>
        /// A user of the back office adds an item (a JSON object with its Id) to a paginated list
        /// (Assets, Parts, Stores, StorageLocations, WorkOrders, WorkRequests, ...), or changes the
        /// given properties of the item of that Id.
        /// </summary>
        public void PutItem(string list, string json)
        {
            lock (store.Sync)
                store.PutItem(list, JsonNode.Parse(json).AsObject());
        }

        /// <summary>
        /// A user of the back office deletes an item of a paginated list; false when unknown.
        /// </summary>
        public bool RemoveItem(string list, string id)
        {
            lock (store.Sync)
                return store.RemoveItem(list, id);
        }

        /// <summary>
        /// The items of a list as the back office keeps them (JSON texts), e.g. the Movements the
        /// app sent.
        /// </summary>
        public string[] Items(string list)
        {
            lock (store.Sync)
                return store.Items(list);
        }

        /// <summary>
        /// The back office ends every session, as a new process of it knows none: later calls with
        /// their tokens are refused until the users sign in again.
        /// </summary>
        public void EndSessions()
        {
            lock (store.Sync)
                store.EndSessions();
        }

        /// <summary>
        /// The back office's clock moves on (e.g. to the next day): its time and the dates of
        /// what its users change from now on.
        /// </summary>
        public void AdvanceClock(TimeSpan time)
        {
            lock (store.Sync)
                store.ClockOffset += time;
        }

        /// <summary>
        /// The server goes down: its port closes; its data and sign-ins stay for Restart.
        /// </summary>
        public void Stop() => app.StopAsync().GetAwaiter().GetResult();

        /// <summary>
        /// The stopped server comes back on the same address with the data and sign-ins it had.
        /// </summary>
        public void Restart()
        {
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
            app = Build(Url.AbsoluteUri);
            Map();
            app.StartAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Serves until the process is told to stop (Ctrl+C, SIGTERM).
        /// </summary>
        public void WaitForShutdown() => app.WaitForShutdown();

        /// <summary>
        /// Stops the server; its data goes with it.
        /// </summary>
        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
            oidc.Dispose();
        }
        #endregion

        #region Private Methods
        private static WebApplication Build(string url)
        {
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = Array.Empty<string>() });
            builder.WebHost.UseUrls(url);
            builder.Logging.ClearProviders();
            return builder.Build();
        }

        private static string BearerToken(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? WebUtility.UrlDecode(header.Substring(7).Trim()) : null;
        }

        private static IResult Json(JsonNode node, int status = 200)
            => Results.Text(node.ToJsonString(JsonOptions), "application/json", Encoding.UTF8, status);

        private static int Int(HttpRequest request, string name)
            => int.TryParse(request.Query[name], NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : 0;

        private static DateTimeOffset? QueryDate(HttpRequest request, string name)
            => DateTimeOffset.TryParse(request.Query[name], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var value) ? value : null;

        /// <summary>
        /// Runs a call of a flavour's API under the store's lock: the flavour must exist, the
        /// bearer token must be a session of the flavour (signed in as a user when asked), and a
        /// null answer is "not found".
        /// </summary>
        private async Task<IResult> Call(HttpContext context, string flavour, bool needSession, bool needUser, Func<Session, string, JsonNode, JsonNode> action)
        {
            JsonNode body = null;
            if (context.Request.HasJsonContentType())
            {
                try
                {
                    body = await JsonNode.ParseAsync(context.Request.Body, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
                }
                catch (JsonException)
                {
                    return Results.BadRequest();
                }
            }

            lock (store.Sync)
            {
                var language = store.Language(Str(body, "Language") ?? context.Request.Headers.AcceptLanguage.ToString());
                if (store.Flavour(flavour) == null)
                    return Results.NotFound();
                var session = store.FindSession(BearerToken(context.Request));
                if (needSession && (session == null || session.Flavour != flavour || (needUser && session.User == null)))
                    return Json(new JsonObject { ["Error"] = Error("AuthenticationDenied", "AccessDenied", store.Message(language, "SessionExpired")) }, 401);
                var result = action(session, language, body);
                return result == null
                    ? Json(Envelope(null, Error("Business", "NotFount", store.Message(language, "NotFound", context.Request.Path))), 404)
                    : Json(result);
            }
        }

        private IResult Download(HttpContext context, string id)
        {
            lock (store.Sync)
            {
                if (store.FindSession(BearerToken(context.Request)) == null)
                    return Results.Unauthorized();
                var file = store.File(id);
                return file == null ? Results.NotFound() : Results.File(file.Value.Content, file.Value.ContentType ?? "application/octet-stream", file.Value.Name);
            }
        }

        /// <summary>
        /// Maps every endpoint. Paths of the API are those the Config rows announce.
        /// </summary>
        private void Map()
        {
            app.MapGet("/", () => Results.Text("CyveRo back office (stand-in)"));
            app.MapGet("/qrcode/{name}", (string name) => QrText(name) is string text ? Results.Text(text, "application/json") : Results.NotFound());
            app.MapGet("/files/{id}", (HttpContext c, string id) => Download(c, id));
            MapOidc();

            var api = app.MapGroup("/{flavour}/api");
            api.MapGet("config", (HttpContext c, string flavour) => Call(c, flavour, false, false,
                (s, l, b) => flavour == "mm" ? store.DeviceConfig(flavour, BearerToken(c.Request), l, Url) : null));
            api.MapPost("mobile/user/logondma", (HttpContext c, string flavour) => Call(c, flavour, false, false, (s, l, b) => store.LogOn(flavour, b, l, Url)));
            api.MapPost("mobile/user/logondmaoidc", (HttpContext c, string flavour) => Call(c, flavour, false, false,
                (s, l, b) => flavour == "mx" ? store.LogOnFederated(flavour, oidc.ValidateIdToken(Str(b, "Auth"), Str(b, "AccessToken"), Url), b, l, Url) : null));
            api.MapPost("mobile/user/renewpassword", (HttpContext c, string flavour) => Call(c, flavour, false, false, (s, l, b) => store.RenewPassword(b, l)));
            api.MapGet("mobile/user/logout", (HttpContext c, string flavour) => Call(c, flavour, true, false, (s, l, b) =>
            {
                store.EndSession(s);
                return new JsonObject { ["Error"] = null };
            }));
            api.MapPost("mobile/user/pushtoken", (HttpContext c, string flavour) => Call(c, flavour, true, false, (s, l, b) =>
            {
                store.SetPushToken(s, Str(b, "Item"));
                return new JsonObject { ["Error"] = null };
            }));
            api.MapGet("time", (HttpContext c, string flavour) => Call(c, flavour, true, false, (s, l, b) => Envelope(Iso(store.Now))));
            api.MapGet("version", (HttpContext c, string flavour) => Call(c, flavour, true, false, (s, l, b) => Envelope(new JsonArray(store.Version(flavour)))));
            api.MapGet("users", (HttpContext c, string flavour) => Call(c, flavour, true, false, (s, l, b) => Envelope(store.Users(l))));
            api.MapGet("languages", (HttpContext c, string flavour) => Call(c, flavour, true, false, (s, l, b) => Envelope(store.Languages())));
            api.MapGet("translations", (HttpContext c, string flavour) => Call(c, flavour, true, true,
                (s, l, b) => Envelope(store.Translations(c.Request.Query["lang"].FirstOrDefault() ?? l))));
            api.MapGet("lists/{name}", (HttpContext c, string flavour, string name) => Call(c, flavour, true, true,
                (s, l, b) => store.List(name, c.Request.Query["lang"].FirstOrDefault() ?? l) is JsonArray list
                    ? Envelope(WholeLists.Contains(name) ? new JsonObject { ["BackOfficeItems"] = list, ["DeletedItems"] = new JsonArray() } : list) : null));
            api.MapGet("paged/{name}", (HttpContext c, string flavour, string name) => Call(c, flavour, true, true,
                (s, l, b) => store.Page(name, s, Int(c.Request, "start"), Int(c.Request, "count"), QueryDate(c.Request, "since"),
                    QueryDate(c.Request, "from"), QueryDate(c.Request, "to"), c.Request.Query["lang"].FirstOrDefault() ?? l) is JsonObject page ? Envelope(page) : null));
            api.MapGet("paged/{name}/count", (HttpContext c, string flavour, string name) => Call(c, flavour, true, true,
                (s, l, b) => store.Count(name, s, QueryDate(c.Request, "since"), QueryDate(c.Request, "from"), QueryDate(c.Request, "to")) is int count ? Envelope(count) : null));
            api.MapGet("assets/{id}/history", (HttpContext c, string flavour, string id) => Call(c, flavour, true, true,
                (s, l, b) => Envelope(new JsonObject
                {
                    ["BackOfficeItems"] = new JsonArray(store.History(id).Skip(Int(c.Request, "start")).Take(Int(c.Request, "count")).Select(x => Localize(x, l)).ToArray()),
                    ["DeletedItems"] = new JsonArray()
                })));
            api.MapGet("assets/{id}/history/count", (HttpContext c, string flavour, string id) => Call(c, flavour, true, true, (s, l, b) => Envelope(store.History(id).Count)));
            api.MapGet("assets/{id}/info", (HttpContext c, string flavour, string id) => Call(c, flavour, true, true,
                (s, l, b) => store.AssetInfo(id, s, l) is JsonObject info ? Envelope(info) : null));
            api.MapGet("workrequests/{code}/customfields", (HttpContext c, string flavour, string code) => Call(c, flavour, true, true,
                (s, l, b) => store.CustomFields(code, l) is JsonArray fields ? Envelope(fields) : null));
            api.MapPost("workorders/new", (HttpContext c, string flavour) => Call(c, flavour, true, true, (s, l, b) => store.AddWorkOrder(s, Get(b, "Item"), l)));
            api.MapPost("workreports", (HttpContext c, string flavour) => Call(c, flavour, true, true, (s, l, b) => store.ApplyWorkReports(s, Arr(b, "Item"), l)));
            api.MapPost("workrequests/new", (HttpContext c, string flavour) => Call(c, flavour, true, true, (s, l, b) => store.AddWorkRequest(s, Get(b, "Item"), l)));
            api.MapPost("workrequests/toworkorder", (HttpContext c, string flavour) => Call(c, flavour, true, true, (s, l, b) => store.ConvertWorkRequest(s, Get(b, "Item"), l)));
            api.MapPost("meters/inputs", (HttpContext c, string flavour) => Call(c, flavour, true, true, (s, l, b) => store.ApplyMeterInputs(Get(b, "Item"), l)));
            api.MapPost("inventories/reports", (HttpContext c, string flavour) => Call(c, flavour, true, true, (s, l, b) => store.ApplyInventoryReport(Get(b, "Item"), l)));
            api.MapPost("movements", (HttpContext c, string flavour) => Call(c, flavour, true, true, (s, l, b) => store.ApplyMovement(Get(b, "Item"), l)));
            api.MapPost("workreports/files", (HttpContext c, string flavour) => Upload(c, flavour, "RefWr"));
            api.MapPost("workreports/signatures", (HttpContext c, string flavour) => Upload(c, flavour, "RefWr"));
            api.MapPost("workrequests/files", (HttpContext c, string flavour) => Upload(c, flavour, "RefWRequest"));
            api.MapGet("files/{id}", (HttpContext c, string id) => Download(c, id));
        }

        /// <summary>
        /// Maps the OpenID Connect stand-in: discovery, keys, authorize (redirects with the code),
        /// token, end of session.
        /// </summary>
        private void MapOidc()
        {
            app.MapGet("/oidc/.well-known/openid-configuration", () => Json(oidc.Discovery(Url)));
            app.MapGet("/oidc/jwks", () => Json(oidc.Keys()));
            app.MapGet("/oidc/authorize", (HttpContext c) =>
            {
                lock (store.Sync)
                    return oidc.Authorize(x => c.Request.Query[x].FirstOrDefault()) is string redirect
                        ? Results.Redirect(redirect) : Results.BadRequest("Unknown client or redirect URI");
            });
            app.MapPost("/oidc/token", async (HttpContext c) =>
            {
                var form = await c.Request.ReadFormAsync();
                lock (store.Sync)
                    return oidc.Token(x => form[x].FirstOrDefault(), Url) is JsonObject tokens
                        ? Json(tokens) : Json(new JsonObject { ["error"] = "invalid_grant" }, 400);
            });
            app.MapGet("/oidc/endsession", (HttpContext c) =>
            {
                lock (store.Sync)
                    return oidc.EndSession(x => c.Request.Query[x].FirstOrDefault()) is string redirect
                        ? Results.Redirect(redirect) : Results.Text("Signed out");
            });
        }

        /// <summary>
        /// Takes a multipart upload in either layout the app sends: the reference as its own
        /// field (MX) or inside a JSON "data" part (MM), then the file.
        /// </summary>
        private async Task<IResult> Upload(HttpContext context, string flavour, string refName)
        {
            if (!context.Request.HasFormContentType)
                return Results.BadRequest();
            var form = await context.Request.ReadFormAsync();
            string refValue = form[refName];
            if (string.IsNullOrEmpty(refValue) && !string.IsNullOrEmpty(form["data"]))
                refValue = Str(JsonNode.Parse(form["data"].ToString()), refName);
            var file = form.Files.FirstOrDefault();
            byte[] content = null;
            if (file != null)
            {
                using var stream = new MemoryStream();
                await file.CopyToAsync(stream);
                content = stream.ToArray();
            }

            return await Call(context, flavour, true, true, (s, l, b) => store.AttachFile(refName, refValue, file?.Name, file?.FileName?.Trim('"'),
                file?.ContentType, content, form["signatoryDateTime"].FirstOrDefault(), l));
        }
        #endregion
    }
}
